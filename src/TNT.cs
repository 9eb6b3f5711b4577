/*
 * One-use powerup that throws a TNT projectile at a ground point and expires immediately. For the
 * player it aims at a racer 7 to 15 units away within 70 degrees of forward, or at the steer point
 * led by velocity; other racers aim at an offset point led by velocity.
 */
using UnityEngine;

public class TNT : OneUsePowerup {

	public Vector3 TargetOffset;
	public float VelocityFactor;
	public float ExplosionRadius;
	public AudioClip TossSound;
	private Vector3 targetPoint;
	private float nextAutoAimUpdate;

	public override void Activate() {
		if (!CanActivate) {
			return;
		}
		base.Activate();
		if (Owner.tag == "Player") {
			Player owner = Owner.GetComponent<Player>();
			MelonRacer target = null;

			// The first qualifying collider returned is used; no ordering by distance is applied.
			Collider[] hits = Physics.OverlapSphere(Owner.transform.position, 15, 1 << Layers.RACER);
			foreach(Collider hit in hits) {
				
				MelonRacer hitUser = hit.gameObject.GetComponent<MelonRacer>();
				if (hitUser == Owner) {
					continue;
				}
				Vector3 disVector = hit.transform.position - Owner.transform.position;
				float dis = disVector.magnitude;
				if (dis < 7) {
					continue;
				}
				Vector3 direction = disVector.normalized;
				float angle = Vector3.Angle(direction, Owner.transform.forward);
				if (angle > 70) {
					continue;
				}
				target = hitUser;
				break;
			}

			if (target != null) {
				targetPoint = target.transform.position;
			} else {
				// Leads the aim along the velocity: at 10 units/s and a VelocityFactor of 0.5, the
				// point moves 5 units further.
				targetPoint = owner.steerPoint + Owner.Motor.movement.velocity * VelocityFactor;
			}
		} else {
			targetPoint = Owner.transform.TransformPoint(TargetOffset) + Owner.Motor.movement.velocity * VelocityFactor;
		}
		RaycastHit groundHit;
		Physics.Raycast(targetPoint, Vector3.down, out groundHit, float.PositiveInfinity, 1 << Layers.TRACK);
		// A ray that hits nothing leaves a zero point, so the aim point is kept; otherwise it
		// snaps to the track below.
		if (groundHit.point != Vector3.zero) {
			targetPoint = groundHit.point;
		}
		TNTProjectile projectile = PrefabPool.Instance.Spawn(
			PoolType.Projectile_TNT, 
			Owner.transform.position + Owner.transform.up * 2 + Owner.transform.forward,
			Quaternion.Euler(new Vector3(90,0,0))
			).GetComponent<TNTProjectile>();
		projectile.Owner = Owner;
		projectile.TargetPoint = targetPoint;
		projectile.Fire();
		Owner.audio.PlayOneShot(TossSound, .75f);
		// Expires right after the throw, since the projectile carries the effect from here on.
		Expire();
	}

	protected override PoolType? GetMyPoolType() {
		return PoolType.Powerup_TNT;
	}
}
