// Stand-in for the Google Mobile Ads plug-in's event arguments: a failed load's message, and the
// custom native ad event that IAdLoaderClient names.
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
