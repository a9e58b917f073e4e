/*
 * Shows a modal popup with a title, an optional subtitle, body text and a check box whose value is
 * saved to PlayerPrefs under a key the caller picks. ShowPopup fills the labels, resets the box to
 * unchecked and registers the popup with PopupManager's escape list. A confirm or cancel click
 * runs the stored callback, clears both callbacks, plays a sound, starts the closing tween and
 * removes the popup from that list. When the closing tween ends, it calls ClosePopup.
 */
using UnityEngine;

public class CheckBoxPopup : PopupBase
{
    /// <summary>
    /// Set in Awake, so it stays null until this popup has woken; a later Awake replaces it.
    /// </summary>
    public static CheckBoxPopup Instance;    

    public UIEventListener confirmListener;
    public UIEventListener cancleListener;

    /// <summary>
    /// A null argument to ShowPopup keeps whatever callback is already stored; either button clears
    /// both.
    /// </summary>
    ActionDelegate confirmDelegate;
    ActionDelegate cancleDelegate;

    public UILabel[] titleLabel;
    
    public UILabel contentLabel;
    public UILabel subTitleLabel;

    public UIToggle checkBox;
    /// <summary>
    /// Set by each ShowPopup; OnChangeValue writes under whichever key was set last.
    /// </summary>
    string toggleKey;

    protected override void Awake()
    {
        Instance = this;

        confirmListener.onClick = OnClickConfirm;
        cancleListener.onClick = OnClickCancle;

        base.Awake();

        this.gameObject.SetActive(false);

        // Every change of the check box runs OnChangeValue, so the box's state goes to PlayerPrefs
        // without a separate save step.
        EventDelegate.Add(checkBox.onChange, OnChangeValue);
    }

    public void ShowPopup(string title, string subTitle, string content, string CheckKey, ActionDelegate _confirm = null, ActionDelegate _cancle = null)
    {
        if (_confirm != null)
        {
            confirmDelegate = _confirm;
        }

        if (_cancle != null)
        {
            cancleDelegate = _cancle;
        }

        for (int i = 0; i < titleLabel.Length; ++i)
        {
            titleLabel[i].text = title;
        }

        // An empty subtitle hides its label, and a null one throws here.
        if (subTitle.Length > 0)
        {
            subTitleLabel.gameObject.SetActive(true);
            subTitleLabel.text = subTitle;
        }
        else
        {
            subTitleLabel.gameObject.SetActive(false);
        }

        // The content is first tried as a localization key and shown as literal text only when no
        // such key exists.
        if (Localization.Exists(content))
        {
            contentLabel.text = Localization.Get(content);
        }
        else
        {
            contentLabel.text = content;
        }

        base.ShowPopup();

        // The key is stored before the reset below, so if that reset notifies listeners, "False"
        // is written under the new caller's key rather than the previous one.
        toggleKey = CheckKey;

        checkBox.Set(false, true);        
                      
        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    /// <summary>
    /// The callback runs before both callbacks are cleared, so any callbacks that a ShowPopup call
    /// inside it passes are cleared too.
    /// </summary>
    void OnClickConfirm(GameObject go)
    {
        if (confirmDelegate != null)
        {
            confirmDelegate();
        }

        cancleDelegate = null;
        confirmDelegate = null;
             
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

        PlayTween(false);
        Singleton<PopupManager>.Instance.DelEscape(this);
    }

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
        Singleton<PopupManager>.Instance.DelEscape(this);
    }

    /// <summary>
    /// Closing hooks ClosePopup onto the first tween's finish. Opening clears that hook so that a
    /// ClosePopup left from an earlier close does not fire when the opening tween ends.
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

    

    public void OnChangeValue()
    {
        // UIToggle.current is the toggle raising the event, and its bool is stored as the string
        // "True" or "False".
        PlayerPrefs.SetString(toggleKey, UIToggle.current.value.ToString());
    }
        
}
