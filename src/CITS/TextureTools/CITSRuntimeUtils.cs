/*
 * Plain integer structs with two and four components, X, Y, Z and W.
 */
namespace CITS.TextureTools
{
	public struct TVec2
	{
		public int X;

		public int Y;
	}
	public struct TVec4
	{
		public int X;

		public int Y;

		public int Z;

		public int W;
	}
}
