/*
 * Spins a collectible spoon mesh and, on the player's first touch, records the spoon stat, plays
 * its sound and returns the spoon to the pool.
 */
using UnityEngine;

public class GoldenSpoon : Pickup {
	public GameObject SpoonMesh;

	void Update() {
		SpoonMesh.transform.RotateAround(transform.position, Vector3.up, 50 * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other) {

		// pickedUp stops a second trigger from counting the same spoon twice before recycling
		// takes effect.
		if (other.gameObject.tag == "Player" && !pickedUp) {
			pickedUp = true;
			Statistics.SubmitRace(StatType.GoldenSpoonsCollected);
			Level.PlaySound(Sound);
			PrefabPool.Instance.Recycle((PoolType)GetMyPoolType(), gameObject);
		}
	}

	public override PoolType? GetMyPoolType() {
		return PoolType.Pickup_GoldenSpoon;
	}
}
