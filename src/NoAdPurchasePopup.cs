/*
 * Popup offering the no-ads purchase. ShowPopup reads the price from JsonDataManager's storeDic
 * entry for IAPMng.NO_AD_ITEM_ID, shows it and registers with PopupManager for back-key handling.
 * Both confirm buttons start the purchase through IAPMng with that entry's product id; cancel
 * plays the closing tween, whose finish calls ClosePopup. ClosePopup unregisters from
 * PopupManager, runs the cancel callback once and then checkDelegate.
 */
using UnityEngine;

public class NoAdPurchasePopup : PopupBase
{
    public static NoAdPurchasePopup instance = null;

    public UIEventListener centerConfirmListener;
    public UIEventListener confirmListener;
    public UIEventListener cancelListener;
    public UIEventListener restoreListener;

    ActionDelegate confirmDelegate;
    ActionDelegate cancleDelegate;
    ActionDelegate restoreDelegate;

    public UILabel[] titleLabel;
    public UILabel contentLabel;

    private ShopDataInfo info;

    public UILabel itemPrice;

    public ActionDelegate checkDelegate;

    /// <summary>
    /// Listeners and instance are set before base.Awake; the popup then stays hidden until
    /// ShowPopup, with the restore button hidden too.
    /// </summary>
    protected override void Awake()
    {
        centerConfirmListener.onClick = OnClickConfirm;
        confirmListener.onClick = OnClickConfirm;
        cancelListener.onClick = OnClickCancel;
        restoreListener.onClick = OnClickRestore;

        instance = this;
        base.Awake();
        
        gameObject.SetActive(false);

        restoreListener.gameObject.SetActive(false);
    }
    public void ShowPopup( ActionDelegate _cancel = null)
    {
        // The indexer throws KeyNotFoundException if the store table lacks this id, so
        // LoadItemData must have run before the popup is shown.
        info = Singleton<JsonDataManager>.Instance.storeDic[IAPMng.NO_AD_ITEM_ID];
        itemPrice.text = "$ " + info.item_price;

        base.ShowPopup();

        Singleton<PopupManager>.Instance.AddEscape(this);

        // A null argument keeps any callback left from an earlier show rather than clearing it.
        if(_cancel != null)
        {
            cancleDelegate = _cancel;
        }
    }

    void OnClickConfirm(GameObject go)
    {
        NoAdPurchase();
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);
    }

    void OnClickCancel(GameObject go)
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

        PlayTween(false);
    }

    void OnClickRestore(GameObject go)
    {
        Singleton<IAPMng>.Instance.RestorePurchases();
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (isFoward == false)
        {
            // Closing queues ClosePopup to run when the first tween finishes; opening clears that
            // list so an earlier close handler does not fire on the reopened popup.
            if(popupTweens[0] != null)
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

        // Running and clearing the callback here keeps ClosePopup from invoking it a second time.
        if (cancleDelegate != null)
        {
            cancleDelegate();
            cancleDelegate = null;
        }
    }

    public void ClosePopup()
    {
        base.ClosePopup();

        Singleton<PopupManager>.Instance.DelEscape(this);

        if (cancleDelegate != null)
        {
            cancleDelegate();
            cancleDelegate = null;
        }

        // checkDelegate is not cleared, so it runs on every close.
        if(checkDelegate != null)
        {
            checkDelegate();
        }
    }

    public void NoAdPurchase()
    {
        // info is set only by ShowPopup, so the purchase uses the entry shown to the player.
        Singleton<IAPMng>.Instance.BuyConsumable(info.item_product_id);
    }
}
