/// <summary>
/// Lists the per-level stat kinds: first-place count, best time and best lap.
/// </summary>
public enum LevelStatType
{
	NumFirstPlace,
	BestTime,
	BestLap
}
