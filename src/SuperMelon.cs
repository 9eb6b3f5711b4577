/*
 * Continuous powerup that dresses the owner in an outfit, makes it float, shields it and boosts
 * its speed while Energy lasts, firing a laser at nearby racers on its own. Initialize attaches
 * the outfit and the flash to the owner, and Activate turns everything on. LateUpdate drains
 * Energy and, when no zap is running and the cooldown has passed, picks the closest eligible racer
 * ahead and starts ZapTargetMelon, which deals the damage after a delay. Pause and CleanUp undo
 * the owner changes.
 */
using UnityEngine;
using System.Collections;

public class SuperMelon : ContinuousPowerup {

	public int LaserDamage;
	public float LaserDistance;
	public GameObject Outfit;
	public GameObject Flash;
	public LaserBeamEffect LaserEffect;
	public Vector3 OutfitOffset;
	public Vector3 FlashOffset;
	public AudioClip ActivateSound;
	public AudioClip CapeLoop;
	public AudioClip EndSound;
	public AudioClip LaserLoop;
	public AudioClip LaserEnd;

	private bool outfitOn;
	float laserCooloffTime = .5f;
	MelonRacer target;
	float nextLaserTime;
	int playerMultiKill;


	public override void Recycled() {
		base.Recycled();
		Outfit.transform.parent = transform;
		Outfit.SetActive(false);
		Flash.transform.parent = transform;
		Flash.SetActive(false);
		LaserEffect.Owner = null;
		LaserEffect.gameObject.SetActive(false);
		outfitOn = false;
		target = null;
		playerMultiKill = 0;
	}

	protected override void Initialize () {
		Outfit.transform.parent = Owner.MyMesh.transform;
		Outfit.transform.localPosition = OutfitOffset;
		Outfit.transform.localRotation = Quaternion.identity;
		Flash.transform.parent = Owner.transform;
		Flash.transform.localPosition = FlashOffset;
		SwitchOutfit(false);
		LaserEffect.Owner = Owner.transform;
	}

	void SwitchOutfit(bool onOff) {
		// The flash is shown only on the off-to-on transition.
		if (!outfitOn && onOff == true) {
			Flash.SetActive(true);
		}
		Outfit.SetActive (onOff);
		SwitchChildren(onOff, Outfit.transform);
		LaserEffect.gameObject.SetActive(onOff);
		outfitOn = onOff;
	}

	/// <summary>
	/// Recurses through every descendant, so nested outfit parts change their own active flags as
	/// well.
	/// </summary>
	void SwitchChildren(bool onOff, Transform parent) {
		foreach (Transform child in parent) {
            child.gameObject.SetActive(onOff);
			SwitchChildren(onOff, child);
        }
	}

	public override void Activate() {
		if (!outfitOn) {
			base.Activate();
			SwitchOutfit(true);
			Owner.Float(this);
			Owner.Shield(this);
			Owner.PowerupSpeedBoost = 5.0f;
			Owner.PowerupAccelerationBoost = 20.0f;
			Owner.audio.PlayOneShot(ActivateSound, 1.0f);
			Invoke("PlayCapeLoop", .5f);
		}
	}

	public override void Pause() {
		CancelInvoke("PlayCapeLoop");
		// Stops every sound on the owner's source before playing the end sound.
		Owner.audio.Stop();
		Owner.audio.PlayOneShot(EndSound, 1.0f);
		SwitchOutfit(false);
		Owner.Unfloat(this);
		Owner.Unshield(this);
		Owner.PowerupSpeedBoost = 0;
		Owner.PowerupAccelerationBoost = 0;
	}

	void LateUpdate() {
		if (outfitOn) {
			if (Energy > 0) {
				Energy -= Time.deltaTime;

				// A non-null target means a zap is in progress, so only one coroutine runs at a
				// time.
				if (target == null && nextLaserTime < Time.time) {
					Collider[] hits = Physics.OverlapSphere(Owner.transform.position, LaserDistance, 1 << Layers.RACER);
					foreach(Collider hit in hits) {
						
						MelonRacer hitUser = hit.gameObject.GetComponent<MelonRacer>();

						if (hitUser == Owner) {
							continue;
						}

						// Shielded or respawn-protected racers are skipped.
						if (hitUser.IsShielded || hitUser.RespawnProtection) {
							continue;
						}

						Vector3 direction = (hit.transform.position - Owner.transform.position).normalized;
						float angle = Vector3.Angle(direction, Owner.transform.forward);
						// Only racers within 30 degrees of forward, a 60-degree cone, qualify.
						if (angle > 30) {
							continue;
						}
						// Keeps the nearest qualifying racer: one 8 units away replaces one 12
						// units away.
						if (target == null || Vector3.Distance(Owner.transform.position, target.transform.position) > Vector3.Distance(Owner.transform.position, hitUser.transform.position)) {
							target = hitUser;
						}
					}

					if (target != null) {
						StartCoroutine("ZapTargetMelon");
					}
				}
			} else {
				Expire();
			}
		}
	}

	void PlayCapeLoop() {
		Owner.audio.PlayOneShot(CapeLoop, 1.0f);
	}

	IEnumerator ZapTargetMelon() {
		Owner.audio.PlayOneShot(LaserLoop, 1.0f);

		LaserEffect.Target = target.transform;
		// The target is checked again after the 0.75 s charge, because its state can change in the
		// meantime.
		yield return new WaitForSeconds(.75f);

		if (target.IsRespawining) {
			LaserEffect.Target = null;
			target = null;
			Owner.audio.PlayOneShot(LaserEnd, 1.0f);
			yield break;
		}

		if (target.IsRespawining || target.IsShielded || target.RespawnProtection) {
			LaserEffect.Target = null;
			target = null;
			Owner.audio.PlayOneShot(LaserEnd, 1.0f);
			yield break;
		}
		
		if (Owner.tag == "Player") {
			playerMultiKill += 1;
			// The count persists until Recycled resets it, so the player's fifth successful zap in
			// one powerup earns the achievement.
			if (playerMultiKill == 5) {
				Achievements.AddEarned(Achievement.SuperMelonFiveKill);
			}
		}

		target.TakeDamage(LaserDamage, Owner.gameObject, this);
		LaserEffect.Target = null;
		target = null;
		Owner.audio.PlayOneShot(LaserEnd, 1.0f);
		// The cooldown is set only after a hit; the aborted branches return earlier, so a new
		// target can be chosen at once.
		nextLaserTime = Time.time + laserCooloffTime;
	}

	public override void CleanUp() {
		PrefabPool.Instance.Spawn(PoolType.Effect_Poof, Owner.transform.position, Owner.transform.rotation);
		Owner.audio.PlayOneShot(EndSound, 1.0f);
		Owner.Unfloat(this);
		Owner.Unshield(this);
		Owner.PowerupSpeedBoost = 0;
		Owner.PowerupAccelerationBoost = 0;
	}

	protected override PoolType? GetMyPoolType() {
		return PoolType.Powerup_SuperMelon;
	}
}
