/*
 * Declares a texture resizer interface whose second overload also takes a kernel function mapping
 * an int and a float to a float, plus enums for the texture editor's modes and tools.
 */
namespace TTHelper
{
	public interface ITextureResizer
	{
		UnityEngine.Texture2D ExecuteImmediate(UnityEngine.Texture2D source, int newWidth, int newHeight);

		UnityEngine.Texture2D ExecuteImmediate(UnityEngine.Texture2D source, int newWidth, int newHeight, System.Func<int, float, float> kernel);
	}
	public enum TextureEditorMode
	{
		DEFAULT,
		LOAD,
		EDIT_RESIZE_IMAGE
	}
	public enum TTEditorTool
	{
		SELECT,
		HAND,
		CROP,
		PENCIL,
		BRUSH
	}
}
