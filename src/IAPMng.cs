using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys CashData products through the store. A paid purchase grants what its entry holds, saves
/// and calls buyDelegate; an unpaid one grants nothing.
/// </summary>
public class IAPMng : Singleton<IAPMng>
{
    // The ad-removal entry that NoAdPurchasePopup sells.
    public const int NO_AD_ITEM_ID = 6;

    public BuyDelegate buyDelegate;

    bool isInitialized = false;

    public void InitializePurchasing()
    {
        if (isInitialized)
        {
            return;
        }
        StoreService.Initialize(success => isInitialized = success);
    }

    public void BuyConsumable(string productId)
    {
        if (!isInitialized)
        {
            Debug.Log("BuyConsumable FAIL. Not initialized.");
            return;
        }
        StoreService.Purchase(productId, OnPurchase);
    }

    public void RestorePurchases()
    {
        StoreService.Restore(success => Debug.Log("RestorePurchases : " + success));
    }

    void OnPurchase(string productId, bool paid)
    {
        ShopDataInfo info = Singleton<JsonDataManager>.Instance.GetShopDataInfo(productId);
        if (!paid || info == null)
        {
            Debug.Log("Purchase not completed : " + productId);
            return;
        }

        AddItem(ITEM_KIND.ADD_BOARD_COUNT, info.item_reverce_count);
        AddItem(ITEM_KIND.ADD_TIME, info.item_add_time_count);
        AddItem(ITEM_KIND.HINT_ITEM, info.item_hint_count);
        if (info.item_charater_id > 0)
        {
            Singleton<GlobalManager>.Instance.BuyCharacter(info.item_charater_id);
        }
        if (info.item_id == NO_AD_ITEM_ID)
        {
            Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase = true;
        }
        Singleton<GlobalManager>.Instance.SaveData();

        // The store lists this entry as "store_" + its two-digit id; null when the store is closed.
        if (buyDelegate != null)
        {
            buyDelegate(info.item_charater_id, GameObject.Find(string.Format("store_{0:D2}", info.item_id)));
        }
    }

    void AddItem(ITEM_KIND kind, int count)
    {
        if (count > 0)
        {
            Singleton<GlobalManager>.Instance.AddItemCount(kind, count);
        }
    }
}
