using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface provides a method for loading NativeExpressAd instances.
    public interface IAdLoaderClient
    {
        // Called when a native express ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a native express ad has loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads a new ad.
        void LoadAd(AdRequest request);
    }
}
