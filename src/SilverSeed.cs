using UnityEngine;

/// <summary>
/// Track pickup worth Value silver seeds to the player who collects it.
/// </summary>
public class SilverSeed : Pickup {
	public int Value = 1;

	void OnTriggerEnter(Collider other) {

		// Only the player collects seeds; pickedUp stops a second trigger before recycling.
		if (other.gameObject.tag == "Player" && !pickedUp) {
			pickedUp = true;
			Globals.SilverSeeds += Value;
			Statistics.SubmitRace(StatType.SilverSeedsCollected, Value);
			Level.PlaySound(Sound);
			PrefabPool.Instance.Recycle((PoolType)GetMyPoolType(), gameObject);
		}
	}

	public override PoolType? GetMyPoolType() {
		return PoolType.Pickup_SilverSeed;
	}
}
