/*
 * Lists the threshold precision options: NONE, LIGHT, DARK and BLEND.
 */
namespace CITS.TextureTools
{
	public enum ThresholdPrecision
	{
		NONE,
		LIGHT,
		DARK,
		BLEND
	}
}
