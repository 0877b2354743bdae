// Stand-in for the Google Mobile Ads plug-in's AdSize: a banner's size in density-independent pixels.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public override string ToString()
		{
			return Width + "x" + Height;
		}
	}
}
