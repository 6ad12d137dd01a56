/*
 * Declares a single-member NativeAdType enum and a Gender enum whose default value is Unknown.
 */
namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;
    using LitJson;

    public enum NativeAdType
    {
        CustomTemplate
    }

    public enum Gender
    {
        Unknown, Male, Female
    }
}
