// Stand-in for the Google Mobile Ads plug-in's AdRequest: what an ad load asks for (test devices).
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public List<string> TestDevices { get; private set; }

		private AdRequest()
		{
			TestDevices = new List<string>();
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
