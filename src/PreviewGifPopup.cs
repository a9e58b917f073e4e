/*
 * Popup that plays a Megacool GIF preview and asks whether to share it. ShowPopup picks a one- or
 * two-button layout, fills localized text, shows the share image only when
 * GlobalManager.CheckShare returns false, registers with PopupManager and starts the preview. OK
 * sets GlobalManager.isClickShare and shares through MC_Controller; both OK and cancel stop the
 * preview, play the closing tween that calls ClosePopup when it finishes, and then invoke
 * NextStep. ClosePopup stops the preview again, unregisters from PopupManager and runs the
 * callbacks.
 */
using UnityEngine;

public class PreviewGifPopup : PopupBase
{
    public static PreviewGifPopup instance;

    public UIEventListener centerConfirmListener;
    public UIEventListener confirmListener;
    public UIEventListener cancleListener;

    public UILabel[] titleLabel;
    public UILabel contentLabel;

    ActionDelegate confirmDelegate;
    ActionDelegate cancleDelegate;
    ActionDelegate restoreDelegate;
    public ActionDelegate checkDelegate;

    UITweener[] tweens;

    public MegacoolGifPreview megacoolGifPreview;

    public UIEventListener OkButtonClick;
    public UIEventListener CancelButtonClick;

    public GameObject shareImageObj;  
    protected override void Awake()
    {
        base.Awake();
        instance = this;

        // The center and right confirm buttons share one handler; ShowPopup makes only one of them
        // visible per layout.
        centerConfirmListener.onClick = OkButton;
        confirmListener.onClick = OkButton;
        cancleListener.onClick = CancelButton;

        gameObject.SetActive(false);
    }

    private void Update()
    {
    }
    
    void OkButton(GameObject go)
    {
        megacoolGifPreview.StopPreview();
        megacoolGifPreview.gameObject.SetActive(false);

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);
        PlayTween(false);
        Singleton<GlobalManager>.Instance.isClickShare = true;

        Singleton<MC_Controller>.Instance.share();
        // NextStep is invoked without a null check, so a caller must assign it before either
        // button can be clicked.
        NextStep();
    }

    void CancelButton(GameObject go)
    {
        megacoolGifPreview.StopPreview();
        megacoolGifPreview.gameObject.SetActive(false);

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);
        PlayTween(false);
        NextStep();
    }

    public void ShowPopup(POPUP_BUTTON_TYPE type)
    {
        // Any other button type leaves the buttons as the previous show set them.
        switch (type)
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
        contentLabel.text = string.Format(Localization.Get("UI_POPUP_GIFPREVIEW_CONTENTS"));//content
        // Both title labels get the same localized text.
        titleLabel[0].text = string.Format(Localization.Get("UI_POPUP_GIFPREVIEW_TITLE"));
        titleLabel[1].text = string.Format(Localization.Get("UI_POPUP_GIFPREVIEW_TITLE"));

        base.ShowPopup();
        ShareCheck();

        Singleton<PopupManager>.Instance.AddEscape(this);
        megacoolGifPreview.gameObject.SetActive(true);
        megacoolGifPreview.StartPreview();
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (isFoward == false)
        {
            // Closing queues ClosePopup to run when the first tween finishes; opening clears that
            // list so an old close handler does not fire after reopening.
            if (popupTweens[0] != null)
                EventDelegate.Add(popupTweens[0].onFinished, this.ClosePopup);
        }
        else
        {
            popupTweens[0].onFinished.Clear();
        }
        base.PlayTween(isFoward, isReset);
    }

    protected override void EscFuncion()
    {
        base.EscFuncion();

        if (cancleDelegate != null)
        {
            cancleDelegate();
            cancleDelegate = null;
        }
    }

    public void ClosePopup()
    {
        base.ClosePopup();

        // Stopping here as well covers closes that do not pass through OkButton or CancelButton.
        megacoolGifPreview.StopPreview();
        megacoolGifPreview.gameObject.SetActive(false);
        Singleton<PopupManager>.Instance.DelEscape(this);

        if (cancleDelegate != null)
        {
            cancleDelegate();
            cancleDelegate = null;
        }

        if (checkDelegate != null)
        {
            // checkDelegate is not cleared, so it runs on every close.
            checkDelegate();
        }
    }

    public ActionDelegate NextStep;
    private void ShareCheck()
    {
        // The share image is hidden when CheckShare returns true and shown otherwise.
        if (Singleton<GlobalManager>.Instance.CheckShare())
        {
            shareImageObj.gameObject.SetActive(false);
        }
        else
        {
            shareImageObj.gameObject.SetActive(true);
        }
    }
}
