/// <summary>
/// The player's three gear slots.
/// </summary>
public enum GearType
{
	Offensive,
	Defensive,
	Special
}
