/*
 * Continuous powerup that shows a shield effect around the owner while Energy drains. Initialize
 * moves the effect under the owner's mesh and hides it; Activate switches it on, registers the
 * shield with the owner and starts a looping sound; Update burns Energy by elapsed seconds, and
 * when Energy runs out Expire calls CleanUp to switch the shield off.
 */
using UnityEngine;

public class Shield : ContinuousPowerup {
	private const int cooldownFrames = 10;
	
	public ShieldEffect Effect;
	public AudioClip ShieldStartSound;
	public AudioClip ShieldLoopSound;

	private bool shieldOn;
	private int lastFrameActivated;

	protected override void Initialize() {
		Effect.Owner = Owner;
		Effect.transform.parent = Owner.MyMesh.transform;
		Effect.transform.localPosition = Vector3.zero;
		Effect.transform.localRotation = Quaternion.identity;
		Effect.gameObject.SetActive(false);
	}

	public override void Recycled() {
		base.Recycled();
		// The effect is reparented back to the powerup so it returns to the pool with it.
		Effect.transform.parent = transform;
		Effect.Reset();
		shieldOn = false;
	}

	void ShieldOn(bool on) {
		shieldOn = on;
		Effect.gameObject.SetActive(on);
		if (on == true) {
			Owner.Shield(this);
		} else {
			Owner.Unshield(this);
		}
	}

	public override void Activate() {
		// Activation is ignored while the shield is already on.
		if (!shieldOn) {
			base.Activate();
			ShieldOn(true);
			// Stops the shield's own collider from colliding with its owner.
			Physics.IgnoreCollision(Effect.collider, Owner.collider);
			Owner.audio.PlayOneShot(ShieldStartSound, 1.0f);
			// The loop sound first plays 0.9 s after activation and then every 0.5 s until
			// cancelled.
			InvokeRepeating("PlayShieldLooping", .9f, .5f);
		}
	}

	public override void Pause() {
		CancelInvoke("PlayShieldLooping");
		ShieldOn(false);
		Owner.Unshield(this);
	}

	void Update() {
		if (shieldOn) {
			if (Energy > 0) {
				Energy -= Time.deltaTime;
			} else {
				Expire();
			}
		}
	}

	void PlayShieldLooping() {
		Owner.audio.PlayOneShot(ShieldLoopSound, 1.0f);
	}

	public override void CleanUp() {
		ShieldOn(false);
	}

	protected override PoolType? GetMyPoolType() {
		return PoolType.Powerup_Shield;
	}
}
