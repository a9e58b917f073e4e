/*
 * Shows the unlock offer for one character, paid in gold, in pelicon or through an event; other
 * code reaches it through the static instance. ShowPopup stores the unlock type and character
 * kind, swaps the mark and price sprites and texts for that type, records the unlock in
 * GlobalManager, replays the mark's tweens and sets IsOpen. The confirm button passes the stored
 * kind to the gold delegate, or to the pelicon delegate for PELI and EVENT. Both delegates come
 * from SetDelegate, which must be called before a confirm does anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockStorePopup : PopupBase
{
    public static UnlockStorePopup instance = null;

    public UIEventListener centerConfirmListener;

    public UIEventListener confirmListener;

    public UIEventListener cancleListener;

    private IntDelegate confirmGoldDelegate;

    private IntDelegate confirmPeliconDelegate;

    private ActionDelegate cancleDelegate;

    public UILabel[] titleLabel;

    public UILabel contentLabel;

    public UILabel priceLabel;

    public UISprite priceSprite;

    public GameObject tweenTarget;

    private UITweener[] tweens;

    private UISprite markSprite;

    public CharacterGenerate character;

    public UNLOCK_TYPE currType;

    /// <summary>
    /// Character kind passed to the confirm delegates. It starts as GlobalManager.GetCharacterKind
    /// and is reset to that value after a confirm.
    /// </summary>
    private int newCharInt;

    private UILabel confirmLabel;

    private readonly string markGold = "gold";

    private readonly string markPelicon = "wing_1";

    private bool isOpen = false;

    protected override void Awake()
    {
        centerConfirmListener.onClick = OnClickConfirm;

        confirmListener.onClick = OnClickConfirm;

        cancleListener.onClick = OnClickCancle;

        instance = this;

        base.Awake();

        // The object is deactivated right after registering, so instance is set only if the object
        // starts active.
        gameObject.SetActive(false);

        tweens = tweenTarget.GetComponents<UITweener>();
        markSprite = tweenTarget.GetComponent<UISprite>();

        newCharInt = GlobalManager.Instance.GetCharacterKind;

        // The true argument includes inactive children, so the label is found even if the button
        // is hidden.
        confirmLabel = confirmListener.GetComponentInChildren<UILabel>(true);

    }

    public void ShowPopup(POPUP_BUTTON_TYPE type, UNLOCK_TYPE unlockType, int kind)
    {
        // Nothing is shown, laid out or recorded when UnlockCharacterNotice returns true for this
        // kind.
        if(GlobalManager.Instance.UnlockCharacterNotice(kind))
        {
            return;
        }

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

        currType = unlockType;

        newCharInt = kind;

        // An unlock type outside these three keeps the sprites and texts of the previous call, but
        // the price label and character are still updated.
        if (unlockType == UNLOCK_TYPE.GOLD)
        {
            markSprite.spriteName = markGold;
            markSprite.MakePixelPerfect();

            priceSprite.spriteName = "result_cash_icon";
            priceSprite.width = 30;
            priceSprite.height = 26;

            contentLabel.text = Localization.Get("UI_UNLOCK_GOLD", true);

            confirmLabel.text = Localization.Get("UI_UNLOCK_BUTTON_GOLD", true);
        }
        else if(unlockType == UNLOCK_TYPE.PELI)
        {
            markSprite.spriteName = markPelicon;
            markSprite.MakePixelPerfect();

            priceSprite.spriteName = markPelicon;

            priceSprite.width = 22;
            priceSprite.height = 35;

            // The localized PELI and EVENT texts are format strings that receive the character's
            // price as argument 0.
            contentLabel.text = string.Format(Localization.Get("UI_UNLOCK_PELI", true), JsonDataManager.Instance.characterDic[kind].character_price);

            confirmLabel.text = Localization.Get("UI_UNLOCK_BUTTON_PELI", true);
        }
        else if (unlockType == UNLOCK_TYPE.EVENT)
        {
            markSprite.spriteName = "empty";
            markSprite.MakePixelPerfect();

            priceSprite.spriteName = "empty";

            priceSprite.width = 22;
            priceSprite.height = 35;

            contentLabel.text = string.Format(Localization.Get("UI_UNLOCK_EVENT", true), JsonDataManager.Instance.characterDic[kind].character_price);

            confirmLabel.text = Localization.Get("UI_UNLOCK_BUTTON_PELI", true);
        }

        priceLabel.text = JsonDataManager.Instance.characterDic[kind].character_price.ToString();

        character.SetCharacter(kind);

        // AddUnlock runs each time the popup is actually shown, before it becomes visible.
        GlobalManager.Instance.AddUnlock(kind);

        base.ShowPopup();

        if (tweens != null)
        {
            // Each tween on the mark is rewound before playing, so the animation restarts on every
            // show.
            foreach(UITweener tween in tweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        isOpen = true;

        PopupManager.Instance.AddEscape(this);
    }

    private void OnClickConfirm(GameObject go)
    {
        if (currType == UNLOCK_TYPE.GOLD)
        {
            if (confirmGoldDelegate != null)
            {
                confirmGoldDelegate(newCharInt);
                // The stored kind is reset to the GlobalManager value only when a delegate ran.
                // Unlike in UnlockPopup, the delegates stay set for later showings.
                newCharInt = GlobalManager.Instance.GetCharacterKind;
            }
        }
        else if( currType == UNLOCK_TYPE.PELI)
        {
            if (confirmPeliconDelegate != null)
            {
                confirmPeliconDelegate(newCharInt);
                newCharInt = GlobalManager.Instance.GetCharacterKind;
            }
        }
        else if (currType == UNLOCK_TYPE.EVENT)
        {
            if (confirmPeliconDelegate != null)
            {
                confirmPeliconDelegate(newCharInt);
                newCharInt = GlobalManager.Instance.GetCharacterKind;
            }
        }

		SoundManager.Instance.PlayEffectSound (EFFECT_SOUND_TYPE.CONFIRM);

        PlayTween(false);
        // isOpen turns false as soon as a button is pressed, while the hide tween may still be
        // running.
        isOpen = false;
    }

    private void OnClickCancle(GameObject go)
    {
        if (cancleDelegate != null)
        {
            cancleDelegate();
        }

		SoundManager.Instance.PlayEffectSound (EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);
        isOpen = false;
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

    public void SetDelegate(IntDelegate confirmGold, IntDelegate confirmPelicon, ActionDelegate cancel)
    {
        // All three delegates are replaced, so passing null disables that button's callback.
        confirmGoldDelegate = confirmGold;
        confirmPeliconDelegate = confirmPelicon;
        cancleDelegate = cancel;
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();

        PopupManager.Instance.DelEscape(this);
    }
}
