using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Represents the client interface for the custom native template ad.
    public interface ICustomNativeTemplateClient
    {
        // Gets the custom template ID of the ad.
        string GetTemplateId();

        // Gets the image for the asset with the given key as a byte array.
        byte[] GetImageByteArray(string key);

        // Gets the asset names as a list of strings.
        List<string> GetAvailableAssetNames();

        // Gets the Text for the asset with the given key as a string.
        string GetText(string key);

        // Performs the click action on the custom native ad.
        void PerformClick(string assetName);

        // Records an impression for the custom native ad.
        void RecordImpression();
    }
}
