/*
 * Shows a one- or two-button confirmation popup with a title, a content text and optional confirm
 * and cancel callbacks; other code reaches it through the static instance. ShowPopup lays out the
 * buttons, fills the labels and registers the popup for escape handling. Either button runs its
 * callback, clears both callbacks, plays a sound and starts the hide tween, after which ClosePopup
 * unregisters the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockPopup : PopupBase
{

    public static UnlockPopup instance = null;

    public UIEventListener centerConfirmListener;

    public UIEventListener confirmListener;

    public UIEventListener cancleListener;

	private ActionDelegate confirmDelegate;

	private ActionDelegate cancleDelegate;

    public UILabel[] titleLabel;

    public UILabel contentLabel;

    public NewEffect newMark;

    protected override void Awake()
    {
        // The popup registers itself as the static instance and then deactivates, so instance is
        // set only if the object is active when the scene loads.
        centerConfirmListener.onClick = OnClickConfirm;

        confirmListener.onClick = OnClickConfirm;

        cancleListener.onClick = OnClickCancle;

        instance = this;

        base.Awake();

        gameObject.SetActive(false);
    }
    
    public void ShowPopup(POPUP_BUTTON_TYPE type, string title, string content, ActionDelegate _confirm = null, ActionDelegate _cancle = null)
    {
        // Any other POPUP_BUTTON_TYPE leaves the buttons as the previous call set them.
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

        // A null argument keeps whatever callback was stored before. Both callbacks are cleared
        // when either button is pressed.
        if(_confirm != null)
        {
            confirmDelegate = _confirm;
        }

        if (_cancle != null)
        {
            cancleDelegate = _cancle;
        }
		

        // The title is written unchanged to every title label. The content is treated as a
        // localization key when one exists and is shown raw otherwise.
        for (int i = 0; i < titleLabel.Length; i++)
        {
            titleLabel[i].text = title;
        }

        if(Localization.Exists(content))
        {
            contentLabel.text = Localization.Get(content, true);
        }
        else
        {
            contentLabel.text = content;
        }

        base.ShowPopup();

        if(newMark != null)
        {
            newMark.PlayEffect();
        }

        PopupManager.Instance.AddEscape(this);
    }

    private void OnClickConfirm(GameObject go)
    {
        if(confirmDelegate != null)
        {
            confirmDelegate();
        }

        // Clearing happens after the callback returns, so callbacks stored by a ShowPopup call
        // made inside that callback are cleared as well.
        cancleDelegate = null;
		confirmDelegate = null;

		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

        PlayTween(false);
    }

    private void OnClickCancle(GameObject go)
    {
        if(cancleDelegate != null)
        {
            cancleDelegate();
        }

		cancleDelegate = null;
		confirmDelegate = null;

		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        // ClosePopup runs only when the hide tween finishes. Opening clears that queue so the show
        // tween does not close the popup.
        if (isFoward == false)
        {
            if(popupTweens[0] != null)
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

    protected override void ClosePopup()
    {
        base.ClosePopup();

        PopupManager.Instance.DelEscape(this);
    }
}
