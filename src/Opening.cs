/*
 * Opening screen hidden on Awake. ShowOpening hides the banner ad, shows the panel at full alpha
 * and stores a callback; the start button plays the fade tween, runs that callback and shows the
 * banner again.
 */
using UnityEngine;

public class Opening : MonoBehaviour
{
    public TweenAlpha tweenAlpha;
    public UIEventListener startButton;

    private ActionDelegate action;

    private void Awake()
    {
        transform.localPosition = Vector3.zero;
        startButton.onClick = StartEvent;
        gameObject.SetActive(false);
    }

    public void ShowOpening(ActionDelegate del)
    {
        Singleton<AdManager>.Instance.HideBannerAd();
        
        gameObject.SetActive(true);
        GetComponent<UIPanel>().alpha = 1;
        
        // A null argument keeps the callback from an earlier call.
        if(del != null) 
            action = del;
    }

    public void ClickStartButton()
    {
    }
    
    public void StartEvent(GameObject obj)
    {
        
        // Resetting after PlayForward makes the fade run from its start value every time.
        tweenAlpha.PlayForward();
        tweenAlpha.ResetToBeginning();
        
        if(action != null)
            action();

        Singleton<AdManager>.Instance.ShowBannerAd();
        
    }
}
