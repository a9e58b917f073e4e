using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads. A display ad runs the delegate however it ends; a rewarded video runs it only when
/// watched to the end. The delegate runs once per SetDelegate.
/// </summary>
public class Unity_ads : Singleton<Unity_ads>
{
    const string videoPlacement = "video";
    const string rewardedVideoPlacement = "rewardedVideo";

    ADCopletedDelegate adDelegate = null;

    public bool isReadyVideo()
    {
        return Advertisement.IsReady(videoPlacement);
    }

    public bool isReadyRewardVideo()
    {
        return Advertisement.IsReady(rewardedVideoPlacement);
    }

    public void SetDelegate(ADCopletedDelegate _delegate)
    {
        adDelegate = _delegate;
    }

    public void ShowAd_Display()
    {
        Advertisement.Show(videoPlacement, new ShowOptions { resultCallback = result => RunDelegate() });
    }

    public void ShowRewardedAd()
    {
        Advertisement.Show(rewardedVideoPlacement, new ShowOptions { resultCallback = HandleRewardResult });
    }

    void HandleRewardResult(ShowResult result)
    {
        Debug.Log("Rewarded video : " + result);
        if (result == ShowResult.Finished)
        {
            RunDelegate();
        }
        else
        {
            adDelegate = null;
        }
    }

    void RunDelegate()
    {
        ADCopletedDelegate done = adDelegate;
        adDelegate = null;
        if (done != null)
        {
            done();
        }
    }
}
