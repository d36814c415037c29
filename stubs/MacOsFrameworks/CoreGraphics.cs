// Stand-in for Apple's CoreGraphics (no macOS here): only the size type the app uses.
namespace CoreGraphics
{
	public struct CGSize
	{
		public float Width;
		public float Height;

		public CGSize (float width, float height)
		{
			Width = width;
			Height = height;
		}
	}
}
