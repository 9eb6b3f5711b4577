/// <summary>
/// Physics layer numbers the scripts test and mask with.
/// </summary>
public static class Layers {
	public const int TRACK = 8;
	public const int RACER = 12;
	public const int ITEMBOX = 13;
}
