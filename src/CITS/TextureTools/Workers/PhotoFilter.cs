/*
 * Lists the photo filter presets available to texture workers: Sepia, InstaRetro and Warm70s.
 */
namespace CITS.TextureTools.Workers
{
	public enum PhotoFilter
	{
		Sepia,
		InstaRetro,
		Warm70s
	}
}
