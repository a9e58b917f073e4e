/*
 * Wraps the Google Mobile Ads plugin for one banner, one interstitial and the shared
 * rewarded-video object, and turns ad events into game callbacks. Awake initializes the SDK and
 * creates the ad objects. Start attaches the close and completion handlers and sends the first
 * load requests, so show calls made before Start find nothing loaded. Callers register a callback
 * through a Set…Dlegate method and then call a show method. Ad event handlers only set flags;
 * Update then runs the stored callback, ends the loading popup and requests the next ad, so each
 * finished ad also starts a reload.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using System.Net.NetworkInformation;

public class AdManager : Singleton<AdManager>
{
    /// <summary>
    /// When true, Start adds the SIMULATOR test device to its three first requests; requests built
    /// later in ResetAD, isLoad and VideoLoadReset do not get it.
    /// </summary>
    private bool isTest = false;

    /// <summary>
    /// Public, so values set in the Inspector replace these before Awake reads them; the
    /// interstitial and reward ids are read again on every reload, so a later change reaches only
    /// ads created after it.
    /// </summary>
    public string android_banner_id = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string android_interstitial_id = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string android_reward_id = "YOUR_ANDROID_REWARD_AD_UNIT_ID";


    private string appId = "YOUR_ADMOB_APP_ID";

    BannerView bannerView = null;
    InterstitialAd interstitialAd = null;
    /// <summary>
    /// RewardBasedVideoAd.Instance is one shared object, so the handlers added in Start stay
    /// attached and reloads only send new requests to it, unlike the interstitial, which is
    /// rebuilt.
    /// </summary>
    RewardBasedVideoAd rewrardBasedVideoAd = null;

    ADCopletedDelegate adsDelegate = null;
    ADCopletedDelegate rewardADsDelegate = null;
    /// <summary>
    /// Run when a rewarded video closes without completing; cleared after one call and also as soon
    /// as a video completes.
    /// </summary>
    ADCopletedDelegate closeADsDelegate = null;

    private bool isInitHnadle = false;

    /// <summary>
    /// isRewardReady records completion until the close event arrives; isRewardClosed and the two
    /// public flags are read and cleared by Update.
    /// </summary>
    bool isRewardReady = false;
    bool isRewardClosed = false;
    public bool isInterstitialAd = false;
    public bool isRewardAd = false;

    protected override void Awake()
    {
        base.Awake();
        InitAdMob();

        interstitialAd = new InterstitialAd(android_interstitial_id);

        //Load the banner with the ID, our AdSize (currently banner), the position of the banner
        bannerView = new BannerView(android_banner_id, AdSize.Banner, AdPosition.Bottom);

        rewrardBasedVideoAd = RewardBasedVideoAd.Instance;
    }

    void Start()
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        if (isTest)
        {
            request.TestDevices.Add("SIMULATOR");
        }
        // Load the interstitial with the request.
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
        interstitialAd.LoadAd(request);


        AdRequest requestBanner = new AdRequest.Builder().Build();
        if (isTest)
        {
            requestBanner.TestDevices.Add("SIMULATOR");
        }
        bannerView.LoadAd(requestBanner);

        AdRequest requestReward = new AdRequest.Builder().Build();
        if (isTest)
        {
            requestReward.TestDevices.Add("SIMULATOR");
        }
        rewrardBasedVideoAd.OnAdCompleted += HandleOnRewardVideoAdCompleted;
        rewrardBasedVideoAd.OnAdClosed += HandleOnRewardVideoAdClosed;
        rewrardBasedVideoAd.LoadAd(requestReward, android_reward_id);         
        
    }

    //Initialize MobileAds with our appID
    public void InitAdMob()
    {
        MobileAds.Initialize(appId);
    }


    public void InitHandle()
    {
        if (isInitHnadle == true)
        {
            return;
        }
        isInitHnadle = true;
    }

    public void HandleOnRewardVideoAdCompleted(object sender, EventArgs args)
    {
        print("HandleOnRewardVideoAdCompleted event received.");
        Debug.Log("HandleOnRewardVideoAdCompleted event received.");
        // Close fires after completion, so this flag is what lets the close handler choose the
        // reward path.
        isRewardReady = true;
        
        // Dropping the close callback here keeps a completed video from also firing it; it must be
        // set again before the next ad.
        if (closeADsDelegate != null)
        {
            closeADsDelegate = null;
        }

    }

    public void HandleOnRewardVideoAdClosed(object sender, EventArgs args)
    {
        print("HandleOnRewardVideoAdCompleted event received.");
        Debug.Log("HandleOnRewardVideoAdCompleted event received.");

        VideoLoadReset();

        // If the video closed early, the close callback is deferred to Update and the reward
        // callback never runs. If it completed, the reward is deferred to Update.
        if (isRewardReady == false)
        {
            isRewardClosed = true;
        }
        else
        {
            isRewardAd = true;
        }

    }

    public void SetRewardVideoDlegate(ADCopletedDelegate adDelegate)
    {
        // Stores the callback and also passes it to the loading popup's StartLoadingTimer;
        // SetInterstitialDlegate does the same for interstitials, while SetCloseVideoDlegate only
        // stores.
        rewardADsDelegate = adDelegate;
        Singleton<LoadingPopup>.Instance.StartLoadingTimer(adDelegate);
    }

    public void SetCloseVideoDlegate(ADCopletedDelegate adDelegate)
    {
        closeADsDelegate = adDelegate;
    }
    public void SetInterstitialDlegate(ADCopletedDelegate adDelegate)
    {
        adsDelegate = adDelegate;
        Singleton<LoadingPopup>.Instance.StartLoadingTimer(adDelegate);
    }

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        print("HandleOnInterstitialAdClosed event received.");
        Debug.Log("RequestInterstitialAd");
        ResetAD();
        isInterstitialAd = true;
    }

    private void Update()
    {
        // Each branch runs on the frame after its event and clears its own flag, so each callback
        // runs once per event; adsDelegate and rewardADsDelegate stay set afterwards.
        if (isInterstitialAd == true)
        {
            if (adsDelegate != null)
            {
                adsDelegate();
            }
            Singleton<LoadingPopup>.Instance.EndLoading();
            isInterstitialAd = false;
            VideoLoadReset();
        }

        if (isRewardAd == true)
        {
            if (rewardADsDelegate != null)
            {
                rewardADsDelegate();
            }
            Singleton<LoadingPopup>.Instance.EndLoading();
            isRewardAd = false;
            // Resetting completion keeps the next video from counting as finished before its own
            // completion event.
            isRewardReady = false;
            ResetAD();
        }

        if (isRewardClosed == true)
        {
            if (closeADsDelegate != null)
            {
                closeADsDelegate();
                closeADsDelegate = null;
            }
            Singleton<LoadingPopup>.Instance.EndLoading();
            isRewardClosed = false;
        }
    }

    public void ResetAD()
    {
        // Offline, nothing is rebuilt and the old ad remains; a later call tries again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (interstitialAd.IsLoaded() == false)
        {
            // The spent ad is released before the fresh one replaces it.
            interstitialAd.OnAdClosed -= HandleOnInterstitialAdClosed;
            interstitialAd.Destroy();
            interstitialAd = new InterstitialAd(android_interstitial_id);
            AdRequest request = new AdRequest.Builder().Build();
            interstitialAd.LoadAd(request);
            // The handler goes onto the new object so its close still reaches
            // HandleOnInterstitialAdClosed.
            interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
        }
    }

    public void ShowBannerAd()
    {
        bannerView.Show();
    }

    public void HideBannerAd()
    {
        bannerView.Hide();
    }

    public void ShowInterstitialAd()
    {
        // Without a loaded ad, the waiting callback runs and loading ends, so the caller is not
        // left waiting.
        if (interstitialAd.IsLoaded() == false)
        {
            ResetAD();
            if (adsDelegate != null)
            {
                adsDelegate();
            }
            Singleton<LoadingPopup>.Instance.EndLoading();
            return;
        }
        Debug.Log("ShowInterstitialAd");
        interstitialAd.Show();
    }

    public bool isLoad()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // A null interstitial is rebuilt and requested here, and IsLoaded is then read from
            // that new object in the same call.
            if (interstitialAd == null)
            {
                Singleton<LoadingPopup>.Instance.StopLoading();

                interstitialAd = new InterstitialAd(android_interstitial_id);

                // Create an empty ad request.
                AdRequest request = new AdRequest.Builder().Build();

                // Load the interstitial with the request.
                interstitialAd.LoadAd(request);
                interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
            }

            return interstitialAd.IsLoaded();
        }
        return false;
    }

    public bool VideoAdsLoaded()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // An unloaded reward video triggers a new request and reports false, so the caller
            // must ask again later.
            if (rewrardBasedVideoAd.IsLoaded() == false)
            {
                VideoLoadReset();
                return false;
            }

            return rewrardBasedVideoAd.IsLoaded();
        }
        return false;
    }

    public void VideoLoadReset()
    {
        #region Load_Reward_Video
        AdRequest request = new AdRequest.Builder().Build();
        rewrardBasedVideoAd.LoadAd(request, android_reward_id);
        Debug.Log("MELNOVEL VideoLoadReset");
        #endregion
    }

    public void ShowRewardVidieoAd()
    {
        Debug.Log("ShowRewardVidieoAd");
        if (rewrardBasedVideoAd.IsLoaded() == true)
        {
            // Loading stops only on the path that shows a video; otherwise a new request is sent
            // and the loading popup is left as it is.
            Singleton<LoadingPopup>.Instance.StopLoading();
            rewrardBasedVideoAd.Show();
        }
        else
        {
            VideoLoadReset();
        }
    }
}
