/*
 * Native ad types; CustomTemplate is the only one, with value zero.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
