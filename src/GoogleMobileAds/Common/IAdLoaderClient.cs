/*
 * Defines an ad loader client: LoadAd takes an AdRequest, and results arrive through two events,
 * so handlers attached after a raise miss it.
 */
namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds;
    using GoogleMobileAds.Api;

    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
