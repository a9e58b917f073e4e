/*
 * Shows a general message popup with either a single centred confirm button or a confirm and
 * cancel pair, a title written to every title label and body text in a scroll view. ShowPopup sets
 * which buttons are active, stores the callbacks, fills the text, fits the scroll collider and
 * registers with PopupManager's escape list. The buttons and escape clear both callbacks, and the
 * buttons start the closing tween. When that tween ends, ClosePopup removes the popup from the
 * escape list.
 */
using UnityEngine;

public class CommonPopup : PopupBase
{
    /// <summary>
    /// Assigned in Awake, so it is null until this popup has woken.
    /// </summary>
    public static CommonPopup instance = null;

    public UIEventListener centerConfirmListener;
    public UIEventListener confirmListener;
    public UIEventListener cancleListener;

    ActionDelegate confirmDelegate;
    ActionDelegate cancleDelegate;

    public UILabel[] titleLabel;

    public UILabel contentLabel;

    public UIScrollView scrollView;
    BoxCollider scrollCollider;

    protected override void Awake()
    {
        // The centred button and the paired confirm button both lead to OnClickConfirm.
        centerConfirmListener.onClick = OnClickConfirm;
        confirmListener.onClick = OnClickConfirm;
        cancleListener.onClick = OnClickCancle;

        instance = this;

        base.Awake();

        this.gameObject.SetActive(false);

        scrollCollider = scrollView.gameObject.GetComponent<BoxCollider>();
    }

    public void ShowPopup(POPUP_BUTTON_TYPE type, string title, string content, ActionDelegate _confirm = null, ActionDelegate _cancle = null)
    {
        // Any other type leaves each button's active state as it was after the last show.
        switch(type)
        {
            case POPUP_BUTTON_TYPE.CONFIRM:
                centerConfirmListener.gameObject.SetActive(true);
                confirmListener.gameObject.SetActive(false);
                cancleListener.gameObject.SetActive(false);
                break;

            case POPUP_BUTTON_TYPE.TWOBUTTON:
                centerConfirmListener.gameObject.SetActive(false);
                confirmListener.gameObject.SetActive(true);
                cancleListener.gameObject.SetActive(true);
                break;
        }

        // The callbacks are replaced only by non-null arguments, so a show without them reuses any
        // callback still stored.
        if(_confirm != null)
        {
            confirmDelegate = _confirm;
        }

        if(_cancle != null)
        {
            cancleDelegate = _cancle;
        }

        for(int i = 0; i < titleLabel.Length; ++i)
        {
            titleLabel[i].text = title;
        }
        
        if(Localization.Exists(content))
        {
            contentLabel.text = Localization.Get(content);
        }
        else
        {
            contentLabel.text = content;
        }        

        base.ShowPopup();

        // When the label is taller than the panel, the collider height becomes the label height
        // and the bar goes to 0. When it fits, the bar is set to 0.5. For example, a panel height
        // of 300 and a label height of 280 give 0.5 with the collider unchanged.
        if (scrollView.panel.height < contentLabel.height)
        {
            scrollCollider.size = new Vector3(scrollCollider.size.x, contentLabel.height);
            scrollView.verticalScrollBar.value = 0f;
        }
        else
        {
            scrollView.verticalScrollBar.value = 0.5f;
        }
                        
        Singleton<PopupManager>.Instance.AddEscape(this);
    }
    
    void OnClickConfirm(GameObject go)
    {
        // The close tween starts before the callback runs. The delegates are cleared before it,
        // so a callback that shows this popup again keeps the callbacks it passes.
        PlayTween(false);

        ActionDelegate confirm = confirmDelegate;
        cancleDelegate = null;
        confirmDelegate = null;

        if (confirm != null)
        {
            confirm();
        }

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);
    }

    /// <summary>
    /// The callback runs while both callbacks are still stored, and the clearing after it also
    /// drops any that the callback set through ShowPopup.
    /// </summary>
    void OnClickCancle(GameObject go)
    {
        if (cancleDelegate != null)
        {
            cancleDelegate();
        }

        cancleDelegate = null;
        confirmDelegate = null;

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);
    }

    /// <summary>
    /// Closing makes the first tween call ClosePopup at its end. Opening empties that event so that
    /// the opening tween does not close the popup.
    /// </summary>
    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (isFoward == false)
        {
            if (popupTweens[0] != null)
            {
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
            }
        }
        else
        {
            popupTweens[0].onFinished.Clear();
        }

        base.PlayTween(isFoward, isReset); 
    }

    /// <summary>
    /// Escape runs the cancel callback after the base escape handling, and clears both callbacks
    /// as the buttons do.
    /// </summary>
    protected override void EscFuncion()
    {
        base.EscFuncion();

        ActionDelegate cancle = cancleDelegate;
        cancleDelegate = null;
        confirmDelegate = null;

        if (cancle != null)
        {
            cancle();
        }
    }

    /// <summary>
    /// Removing the popup from the escape list waits until the closing tween has finished and
    /// ClosePopup has run.
    /// </summary>
    protected override void ClosePopup()
    {
        base.ClosePopup();


        Singleton<PopupManager>.Instance.DelEscape(this);
    }
}
