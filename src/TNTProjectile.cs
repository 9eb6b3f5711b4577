/*
 * Flying TNT that moves toward TargetPoint each physics step and explodes on touching the track.
 * Fire gives it the owner's velocity plus a push away from the owner. Explode places the blast
 * effect on the ground, damages each distinct Damageable racer or item box within ExplosionRadius
 * except the owner, and returns the projectile to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class TNTProjectile : Poolable {
	public MelonRacer Owner;
	public Vector3 TargetPoint;
	public float ExplosionRadius;	
	public int Damage;
	public Vector3 RandomRotation;

	public void Fire() {
		PrefabPool.Instance.Spawn(
			PoolType.Effect_Poof, 
			transform.position + transform.forward, 
			Quaternion.identity
			);
		rigidbody.velocity = Owner.Motor.movement.velocity;
		rigidbody.AddExplosionForce(300, Owner.transform.position, 30);
	}

	public override void Recycled() {
		base.Recycled();
		Owner = null;
	}

	void FixedUpdate () {
		// Moves a fixed 0.6 units per physics step toward the target, or 30 units/s at a 0.02 s
		// step, no matter how far away the target is.
		rigidbody.MovePosition(rigidbody.position + (TargetPoint - rigidbody.position).normalized * .6f);
		transform.Rotate(RandomRotation);
	}

	void OnTriggerEnter(Collider other) {
		// Ignores triggers while the object sits in the pool.
		if (pooled) {
			return;
		}
		if (other.gameObject.layer == Layers.TRACK) {
			Explode();
		}
	}

	private void Explode() {
		RaycastHit hit;

		// The ray starts 3 units above the projectile so the track surface is found below it.
		Physics.Raycast(transform.position + Vector3.up * 3, Vector3.down, out hit, float.PositiveInfinity, 1 << Layers.TRACK);
		PrefabPool.Instance.Spawn(PoolType.Effect_ExplosionBig, hit.point, Quaternion.identity);


		Collider[] hitColliders = Physics.OverlapSphere(transform.position, ExplosionRadius, 1 << Layers.RACER);
		Collider[] itemBoxColliders = Physics.OverlapSphere(transform.position, ExplosionRadius, 1 << Layers.ITEMBOX);
		Collider[] combinedColliders = new Collider[hitColliders.Length + itemBoxColliders.Length];
		hitColliders.CopyTo(combinedColliders,0);
		itemBoxColliders.CopyTo(combinedColliders,hitColliders.Length);
		
		List<Damageable> victims = new List<Damageable>();
		foreach(Collider hitCollider in combinedColliders) {
			
			MelonRacer hitUser = hitCollider.gameObject.GetComponent<MelonRacer>();
			if (hitUser == Owner) {
				continue;
			}

			Damageable damageableObject = hitCollider.GetComponent<Damageable>();
			if (damageableObject == null) {
				continue;
			}

			// A target with several colliders is damaged only once.
			if (victims.Contains(damageableObject)) {
				continue;
			}
			victims.Add(damageableObject);
		}
		int meloncount = 0;
		foreach(Damageable victim in victims) {
			if (victim is MelonRacer) {
				meloncount += 1;
			}
			victim.TakeDamage(Damage, Owner.gameObject, this);
		}
		// The achievement needs exactly three racers damaged by one explosion from the player.
		if (Owner.tag == "Player" && meloncount == 3) {
			Achievements.AddEarned(Achievement.TNTThreeKill);
		}

		PrefabPool.Instance.Recycle(PoolType.Projectile_TNT, gameObject);
	}
}
