using UnityEngine;

/// <summary>
/// The seeds a racer carried, dropped where it exploded; MelonRacer sets Value.
/// </summary>
public class SilverSeedMany : SilverSeed {

	public override PoolType? GetMyPoolType() {
		return PoolType.Pickup_SilverSeedMany;
	}
}
