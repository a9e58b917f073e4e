/*
 * Offers three ways out of a game-over screen: continue by watching an ad, continue by paying
 * gold, or cancel. ShowPopup stores the ad and gold callbacks and fills the text and scroll area.
 * It also locks the ad button after an ad continue has been used and locks the gold button when
 * the player has too little gold, then registers with PopupManager's escape list. Each button runs
 * its callback, plays a sound, starts the closing tween and leaves the escape list. The ad lock
 * holds until ADContinueClear is called.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class ContinuePopup : PopupBase
{
    public UIEventListener ADListener;
    public UIEventListener GoldListener;
    public UIEventListener CancelListener;

    ActionDelegate ADDelegate;
    ActionDelegate GoldDelegate;
    /// <summary>
    /// Public and never set or cleared by this class, so callers assign it directly and it stays in
    /// place across shows.
    /// </summary>
    public ActionDelegate CancelDelegate;

    public UILabel[] titleLabel;

    public UILabel contentLabel;

    public UIScrollView scrollView;
    BoxCollider scrollCollider;
    
    /// <summary>
    /// Set by the ad button and reset only by ADContinueClear. While it is true, ShowPopup disables
    /// the ad button. ShowPopup's parameter of the same name hides this field there, which is why
    /// it is read as this.adContinue.
    /// </summary>
    bool adContinue;

    private UILabel continueGoldLabel; 

    protected override void Awake()
    {
        ADListener.onClick = OnClickAD;
        GoldListener.onClick = OnClickGold;
        CancelListener.onClick = OnClickCancel;
               
        base.Awake();

        this.gameObject.SetActive(false);

        scrollCollider = scrollView.gameObject.GetComponent<BoxCollider>();

        continueGoldLabel = GoldListener.GetComponentInChildren<UILabel>();

        if (continueGoldLabel != null)
        {
            // The cost is written into the localized format once, in Awake, so a later change to
            // infinityContinueGold does not show on this label.
            continueGoldLabel.text = string.Format(Localization.Get("UI_INFINITY_CONTINUE_GOLD"), Singleton<GlobalManager>.Instance.infinityContinueGold);
        }            
    }
   
    public void ShowPopup(string title, string content, ActionDelegate adContinue = null, ActionDelegate goldContinue = null)
    {
        // A null callback keeps the one already stored.
        if (adContinue != null)
        {
            ADDelegate = adContinue;
        }

        if (goldContinue != null)
        {
            GoldDelegate = goldContinue;
        }

        for (int i = 0; i < titleLabel.Length; ++i)
        {
            titleLabel[i].text = title;
        }

        if (Localization.Exists(content))
        {
            contentLabel.text = Localization.Get(content);
        }
        else
        {
            contentLabel.text = content;
        }

        base.ShowPopup();

        if (scrollView.panel.height < contentLabel.height)
        {
            scrollCollider.size = new Vector3(scrollCollider.size.x, contentLabel.height);
            scrollView.verticalScrollBar.value = 0f;
        }
        else
        {
            scrollView.verticalScrollBar.value = 0.5f;
        }

        if(this.adContinue)
        {
            // The button's tween is stopped and its scale reset so that it rests at normal size
            // while locked.
            ADListener.GetComponent<UITweener>().enabled = false;
            ADListener.GetComponent<UIButton>().isEnabled = false;
            ADListener.transform.localScale = Vector3.one;
        }
        else
        {
            ADListener.GetComponent<UIButton>().isEnabled = true;
            // PlayForward followed by ResetToBeginning restarts the button's tween from its first
            // frame on each show.
            ADListener.GetComponent<UITweener>().PlayForward();
            ADListener.GetComponent<UITweener>().ResetToBeginning();
        }

        // The gold button needs at least the full cost. For example, 90 gold against a cost of 100
        // disables it, while exactly 100 enables it.
        if (Singleton<GlobalManager>.Instance.UserGold < Singleton<GlobalManager>.Instance.infinityContinueGold)
        {
            GoldListener.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            GoldListener.GetComponent<UIButton>().isEnabled = true;
        }

        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    /// <summary>
    /// The closing tween starts before the callback. The lock is set after the callback runs, so
    /// the next ShowPopup disables the ad button.
    /// </summary>
    void OnClickAD(GameObject go)
    {
        PlayTween(false);

        if (ADDelegate != null)
        {
            ADDelegate();
        }

        GoldDelegate = null;
        ADDelegate = null;

        adContinue = true;

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

        Singleton<PopupManager>.Instance.DelEscape(this);
    }

    void OnClickGold(GameObject go)
    {
        if (GoldDelegate != null)
        {
            GoldDelegate();
        }

        GoldDelegate = null;
        ADDelegate = null;
        
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);

        Singleton<PopupManager>.Instance.DelEscape(this);
    }


    /// <summary>
    /// Unlike the other buttons, this leaves the ad and gold callbacks stored, so they carry over
    /// to the next show unless it replaces them.
    /// </summary>
    void OnClickCancel(GameObject go)
    {
        if (CancelDelegate != null)
        {
            CancelDelegate();
        }

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);

        Singleton<PopupManager>.Instance.DelEscape(this);
    }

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

    public void ADContinueClear()
    {
        adContinue = false;
    }

    /// <summary>
    /// Escape runs the cancel callback and removes the popup from the escape list itself.
    /// </summary>
    protected override void EscFuncion()
    {
        base.EscFuncion();

        if (CancelDelegate != null)
        {
            CancelDelegate();
        }

        Singleton<PopupManager>.Instance.DelEscape(this);
    }
}
