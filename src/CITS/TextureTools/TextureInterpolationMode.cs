/*
 * Lists the interpolation modes available for texture resampling: LANCZOS, HQ2X, HQ4X and
 * HQ4X_SMOOTH.
 */
namespace CITS.TextureTools
{
	public enum TextureInterpolationMode
	{
		LANCZOS,
		HQ2X,
		HQ4X,
		HQ4X_SMOOTH
	}
}
