/*
 * Runs a one-shot wand powerup that picks one of several wand models at random and casts fire,
 * lightning or earth. Spawned chooses the wand and takes its type from the object name, and
 * Initialize parents the wand under the owner's mesh once the powerup is picked up. Activate
 * starts a chain of timed Invoke calls: StartCast tweens the wand into a raised pose, Cast waits a
 * type-specific delay, the matching Cast method fires its effect, and ExpireAnim shrinks the wand
 * before Expire recycles the powerup. Recycled reparents the wand and restores its recorded
 * transform so the pooled object can be reused.
 */
using UnityEngine;
using System.Collections;

public class MagicWand : OneUsePowerup {
	private const int cooldownFrames = 70;

	public GameObject[] Wands;
	public int LightningDamage;
	public AudioClip CastSound;
	public float FireCastDelay = .5f;
	public float LightningCastDelay = .5f;
	public float EarthCastDelay = .5f;
	public float CastingWarmUpDelay = 1f;
	public Vector3 WandSpawnOffset;
	public Vector3 WandSpawnRotation;
	public WandType myWandType;
	public AudioClip ThunderSound;

	private GameObject myWand;
	private Vector3 wandOriginalOffset;
	private Quaternion wandOriginalRotation;
	private Vector3 wandOriginalScale;

	public enum WandType {
		Fire,
		Lightning,
		Earth
	}

	public override void Spawned() {
		base.Spawned();
		// Integer Random.Range excludes the upper bound, so every index of Wands can be chosen;
		// Wands must not be empty.
		int wandOption = Random.Range(0, Wands.Length);
		myWand = Wands[wandOption];
		myWand.SetActive(true);
		// The local transform is recorded before Initialize moves the wand, so Recycled can put it
		// back exactly.
		wandOriginalOffset = myWand.transform.localPosition;
		wandOriginalRotation = myWand.transform.localRotation;
		wandOriginalScale = myWand.transform.localScale;

		// A wand whose name matches none of these leaves myWandType at whatever value it already
		// held.
		if (myWand.name.Contains("Wand_Fire")) {
			myWandType = WandType.Fire;
		} else if (myWand.name.Contains("Wand_Lightning")) {
			myWandType = WandType.Lightning;
		} else if (myWand.name.Contains("Wand_Earth")) {
			myWandType = WandType.Earth;
		}
	}

	public override void Recycled() {
		base.Recycled();
		myWand.transform.parent = transform;
		myWand.transform.localPosition = wandOriginalOffset;
		myWand.transform.localRotation = wandOriginalRotation;
		myWand.transform.localScale = wandOriginalScale;
		// Cancels any tweens still running so they cannot move the wand after it is back in the
		// pool.
		LeanTween.cancel(myWand);
		myWand.SetActive(false);
		myWand = null;
	}

	protected override void Initialize() {
		myWand.transform.parent = Owner.MyMesh.transform;
		myWand.transform.localPosition = WandSpawnOffset;
		myWand.transform.localRotation = Quaternion.Euler(WandSpawnRotation);
		myWand.SetActive(false);
	}

	public override void Activate() {
		if (!CanActivate) {
			return;
		}
		base.Activate();
		myWand.SetActive(true);
		Owner.audio.PlayOneShot(CastSound);
		// With the defaults, StartCast runs at 0.25 s, Cast at 0.25 + 0.9 = 1.15 s, and the effect
		// fires 0.5 s later, at 1.65 s.
		Invoke("StartCast", .25f);
	}

	private void StartCast() {
		Hashtable hash = new Hashtable();
		hash.Add("ease", LeanTweenType.easeOutBounce);
		LeanTween.moveLocalX(myWand, .6f, CastingWarmUpDelay, hash);
		LeanTween.moveLocalY(myWand, .6f, CastingWarmUpDelay, hash);
		LeanTween.moveLocalZ(myWand, -.5f, CastingWarmUpDelay, hash);
		LeanTween.rotateLocal(myWand, new Vector3(60,-10,5), CastingWarmUpDelay, hash);
		// Cast is scheduled 0.1 s before the warm-up tweens end, so the type delay overlaps the
		// end of the pose animation.
		Invoke("Cast", CastingWarmUpDelay - .1f);
	}

	private void Cast() {
		if (myWandType == WandType.Fire) {
			Invoke("CastFire", FireCastDelay);
		} else if (myWandType == WandType.Lightning) {
			Invoke("CastLightning", LightningCastDelay);
		} else if (myWandType == WandType.Earth) {
			Invoke("CastEarth", EarthCastDelay);
		}
	}

	private void CastFire() {
		FireballProjectile fire = PrefabPool.Instance.Spawn(PoolType.Projectile_Fireball, Owner.transform.position + Owner.transform.forward * 2, Owner.transform.rotation).GetComponent<FireballProjectile> ();
		fire.Owner = Owner;
		fire.Fire ();
		Invoke("ExpireAnim", .35f);
	}

	private void CastEarth() {
		Vector3 nextWaypointCheckSpot;
		// When the next waypoint is more than 10 units away the wall goes there; when it is
		// closer, the wall goes one waypoint further, so it always lands ahead of the owner.
		if (Vector3.Distance(Owner.transform.position, Owner.NextWaypoint.transform.position) > 10) {
			nextWaypointCheckSpot = Owner.NextWaypoint.transform.position;
		} else {
			nextWaypointCheckSpot = Owner.NextWaypoint.NextWaypoint.transform.position;
		}
		// Random.Range(0,50) yields 0 to 49, so dividing by 20 gives 0 to 2.45 units of jitter on
		// x and z.
		nextWaypointCheckSpot += new Vector3(Random.Range(0,50) / 20.0f, 0, Random.Range(0,50) / 20.0f);
		RaycastHit hit;
		// Only the TRACK layer is tested, so the wall is placed on the track surface below the
		// jittered spot.
		Physics.Raycast(nextWaypointCheckSpot, Vector3.down, out hit, float.PositiveInfinity, 1 << Layers.TRACK);
		PrefabPool.Instance.Spawn(PoolType.Effect_EarthWall, hit.point, Quaternion.identity);
		Invoke("ExpireAnim", .5f);
	}

	private void CastLightning() {
		// Every racer except the owner is damaged and gets a strike effect at its position.
		foreach(MelonRacer opponent in RaceManager.Instance.Racers) {
			if (opponent != Owner) {
				opponent.TakeDamage(LightningDamage, Owner.gameObject, this);
				PrefabPool.Instance.Spawn(PoolType.Effect_LightningStrike, opponent.transform.position, Quaternion.Euler(new Vector3(90, 0, 0)));
				
			}
		}
		Level.PlaySound(ThunderSound);
		Invoke("ExpireAnim", .5f);
	}

	private void ExpireAnim() {
		// The wand shrinks and slides to its local origin over 0.1 s, the same delay used before
		// Expire.
		LeanTween.scale(myWand, Vector3.zero, .1f);
		LeanTween.moveLocalY(myWand, 0, .1f);
		LeanTween.moveLocalX(myWand, 0, .1f);
		Invoke("Expire", .1f);
	}

	/// <summary>
	/// Left empty; the wand is put back in Recycled, which runs when Expire recycles the powerup.
	/// </summary>
	public override void CleanUp() {
	}

	protected override PoolType? GetMyPoolType() {
		return PoolType.Powerup_MagicWand;
	}
	
}
