// Stand-in for the Google Mobile Ads SDK: banner, interstitial and reward video ads that load at once and complete when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized: " + appId);
        }
    }

    public class AdRequest
    {
        public List<string> TestDevices = new List<string>();

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public bool IsVisible { get; private set; }

        /// <summary>
        /// In this stub the ad unit id, size and position are ignored, and nothing is ever drawn.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        /// <summary>
        /// In this stub a load never fails, so no failure event is ever raised, unlike the SDK,
        /// whose loads can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { IsVisible = true; }

        public void Hide() { IsVisible = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // An interstitial is used once: showing it spends it, then it closes.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("Interstitial ad shown: " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        // A destroyed interstitial is released and can no longer be shown.
        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdCompleted;
        public event EventHandler<EventArgs> OnAdClosed;
        string adUnitId;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // The video plays to its end: it reports its reward, completes, then closes.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("Reward video shown: " + adUnitId);
            // In this stub the reward is always type "reward" with amount 1, whatever reward the
            // ad unit is set up with.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdCompleted?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
