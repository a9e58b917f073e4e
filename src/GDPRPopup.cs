/*
 * Shows the consent popup: Awake wires the three click handlers and hides the object. Confirming
 * stores the agreement flag and plays the closing tween, whose finish calls ClosePopup; it then
 * runs the optional callback, a sound and the event controller's GDPR step. Cancelling quits the
 * application.
 */
using UnityEngine;

public class GDPRPopup : PopupBase
{
    public UIEventListener gdprListener;
    public UIEventListener confirmListener;
    public UIEventListener cancleListener;
    public ButtonDelegate confirmDelegate;
    protected override void Awake()
    {
        gdprListener.onClick = OnClickGdpr;
        confirmListener.onClick = OnClickConfirm;
        cancleListener.onClick = OnClickCancle;
        base.Awake();
        // Deactivated after base setup so the popup stays hidden until ShowPopup is called.
        gameObject.SetActive(false);
    }

    public override void ShowPopup()
    {
        base.ShowPopup();
    }
    void OnClickGdpr(GameObject go)
    {
        Application.OpenURL("https://policy.example/privacy/");
    }
    void OnClickConfirm(GameObject go)
    {
        // A value of 1 under "GDPR_AGREE" records that consent was given.
        SecurityPlayerPrefs.SetInt("GDPR_AGREE", 1);
        PlayTween(false);
        if(confirmDelegate != null)
        {
            confirmDelegate();
        }
        SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

        Event_Controller.Instance.GDPR_Popup();

    }
    void OnClickCancle(GameObject go)
    {
        Application.Quit();
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        // Closing attaches ClosePopup to the first tween's finish. Opening clears that list so a
        // reopened popup does not close itself when its opening tween ends. Clear removes every
        // onFinished callback on that tween, not only ClosePopup.
        if (!isFoward)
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
}
