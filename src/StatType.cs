/// <summary>
/// Serializable enum of tracked player stats, with first-place, best-time and best-lap entries per
/// level plus overall records and crash counts.
/// </summary>
[global::System.Serializable]
public enum StatType
{
	SilverSeedsCollected,
	GoldenSpoonsCollected,
	PlayerCrashed,
	OpponentsSmashed,
	ChickensExploded,
	NumFirstPlaceTraining,
	NumFirstPlaceFarm,
	NumFirstPlaceCity,
	NumFirstPlaceCastle,
	BestTimeTraining,
	BestTimeFarm,
	BestTimeCity,
	BestTimeCastle,
	BestLapTraining,
	BestLapFarm,
	BestLapCity,
	BestLapCastle,
	WaterCrash,
	NoCrashRace,
	BestTimeOverall,
	BestLapOverall
}
