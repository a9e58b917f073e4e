using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// LoadAd returns nothing and outcomes arrive through the two events. Attach handlers before
    /// calling it.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Loads an ad using passed in values.
        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        // Occurs when the ad loader failed to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when Native ad loader received a native ad.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
    }
}
