/// <summary>
/// Lists the texture file types that can be identified: PNG, JPG, or UNKNOWN.
/// </summary>
public enum TextureType
{
	UNKNOWN,
	PNG,
	JPG
}
