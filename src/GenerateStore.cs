/*
 * Drives one store card that sells a character, an item or a package. SetStore chooses by
 * TOGGLE_KIND between characterDic and storeDic, fills the name, tooltip, picture and price icon,
 * and points both buy buttons at the matching handler. A character costs gold and goes through a
 * confirmation before OnBuyCharacter takes the gold and informs the owner. Shop entries priced in
 * cash go to IAPMng; gold entries are confirmed and then granted through OnBuyShopItem and
 * SuccessBuyShopItem. The tooltip opens and closes on two listeners, and SetEquip restyles an
 * owned character card.
 */
using UnityEngine;

public class GenerateStore : MonoBehaviour
{
    public UITexture shopImageTexture;
    public UISprite cardBackSprite;
    public UILabel nameLabel;
    public UIEventListener buyEventListner;
    public UIEventListener buyBigbuttonEventListner;
    public UIEventListener toolTipEventListner;
    public UIEventListener closeTooltipEventListner;
    public GameObject tooltipObj;
    public UILabel tooltipNameLabel;
    public UILabel tooltipInfoLabel;
    public UISprite priceSprite;
    public UILabel priceLabel;
    public CharacterGenerate character;

    /// <summary>
    /// Id set by SetStore; a characterDic key for characters and a storeDic key for items and
    /// packages.
    /// </summary>
    private int currBuyID;

    /// <summary>
    /// Owner callback given an id and this card's GameObject after a purchase or an owned-character
    /// click.
    /// </summary>
    public BuyDelegate buyDelegate;
    public GameObject eventObject;

    private UIButton buyButton;

    /// <summary>
    /// 상점용 생성. ToggleType 이상점의 타입을 지정해준다.
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="id"></param>
    public void SetStore(TOGGLE_KIND kind, int id)
    {
        // eventObject starts hidden on every card and only package cards show it again.
        currBuyID = id;
        eventObject.SetActive(false);

        switch (kind)
        {
            case TOGGLE_KIND.CHARACTER_KIND:
                character.gameObject.SetActive(true);
                shopImageTexture.enabled = false;

                CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[id];
                cardBackSprite.spriteName = "shop_character_bg";
                nameLabel.text = Localization.Get(string.Format("UI_Char_Name_{0}", tempInfo.character_id));
                tooltipNameLabel.text = Localization.Get(string.Format("UI_Char_Name_{0}", tempInfo.character_id));
                tooltipInfoLabel.text = Localization.Get(string.Format("UI_Char_Info_{0}", tempInfo.character_id));
                priceLabel.text = tempInfo.character_price.ToString();
                // Price icon table: cash 26 by 36, gold 44 by 38, pelican wing 30 by 40; any other
                // kind keeps the previous icon.
                switch (CommonUtil.EnumParse<PRICE_KIND>(tempInfo.character_price_type))
                {
                    case PRICE_KIND.CASH:
                        priceSprite.spriteName = "effect_font_$";
                        priceSprite.width = 26;
                        priceSprite.height = 36;
                        break;
                    case PRICE_KIND.GOLD:
                        priceSprite.spriteName = "result_cash_icon";
                        priceSprite.width = 44;
                        priceSprite.height = 38;
                        break;
                    case PRICE_KIND.TOTAL_PELICON:
                        priceSprite.spriteName = "wing_1";
                        priceSprite.width = 30;
                        priceSprite.height = 40;
                        break;
                }
                 
                character.SetCharacter(currBuyID);
                buyEventListner.onClick = OnClickCharaterBuy;
                // The small and the big buy button both run the same handler.
                buyBigbuttonEventListner.onClick = OnClickCharaterBuy;
                break;
            // Items and packages share this branch; only the eventObject visibility differs.
            case TOGGLE_KIND.ITEM_KIND:
            case TOGGLE_KIND.PACKAGE_KIND:
                character.gameObject.SetActive(false);
                shopImageTexture.enabled = true;
                ShopDataInfo tempShopInfo = Singleton<JsonDataManager>.Instance.storeDic[id];
                cardBackSprite.spriteName = "stage_board_item_blank"; 
                // Loads the icon from Resources at "Store/Icon/" plus the texture name; a missing
                // asset leaves mainTexture null.
                shopImageTexture.mainTexture = Resources.Load(string.Format("Store/Icon/{0}", tempShopInfo.item_texture_name)) as Texture;
                priceLabel.text = tempShopInfo.item_price.ToString();
                switch (CommonUtil.EnumParse<PRICE_KIND>(tempShopInfo.price_type))
                {
                    case PRICE_KIND.CASH:
                        priceSprite.spriteName = "effect_font_$";
                        priceSprite.width = 26;
                        priceSprite.height = 36;
                        break;
                    case PRICE_KIND.GOLD:
                        priceSprite.spriteName = "result_cash_icon";
                        priceSprite.width = 44;
                        priceSprite.height = 38;
                        break;
                    case PRICE_KIND.TOTAL_PELICON:
                        priceSprite.spriteName = "wing_1";
                        priceSprite.width = 30;
                        priceSprite.height = 40;
                        break;
                }
                nameLabel.text = Localization.Get(string.Format("UI_Store_Item_Name_{0}", tempShopInfo.item_id));
                tooltipNameLabel.text = Localization.Get(string.Format("UI_Store_Item_Name_{0}", tempShopInfo.item_id));
                tooltipInfoLabel.text = Localization.Get(string.Format("UI_Store_Item_Info_{0}", tempShopInfo.item_id));
                
                buyEventListner.onClick = OnClickShopBuy;
                buyBigbuttonEventListner.onClick = OnClickShopBuy;

                if (kind == TOGGLE_KIND.PACKAGE_KIND)
                {
                    eventObject.SetActive(true);
                }

                break;
        }
        // Each SetStore starts with the tooltip hidden and rebinds its open and close buttons.
        tooltipObj.SetActive(false);
        toolTipEventListner.onClick = OnClickTooltip;
        closeTooltipEventListner.onClick = OnClickCloseTooltip;

        // Only the small button's UIButton is kept, so SetEquip enables or disables that button
        // alone.
        buyButton = buyEventListner.GetComponent<UIButton>();

    }

    private void OnClickTooltip( GameObject go)
    {
        tooltipObj.SetActive(true);
    }

    private void OnClickCloseTooltip( GameObject go)
    {
        tooltipObj.SetActive(false);  
    }
    /// <summary>
    /// 캐릭터 구매
    /// </summary>
    /// <param name="go"></param>
    private void OnClickCharaterBuy(GameObject go)
    {
        CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[currBuyID];
        PRICE_KIND priceType = CommonUtil.EnumParse<PRICE_KIND>(tempInfo.character_price_type);
        int price = tempInfo.character_price;

        // Owned characters skip every check and popup and go straight to buyDelegate, which has no
        // null check here.
        if (Singleton<GlobalManager>.Instance.CharacterOwnership(currBuyID))
        {
           buyDelegate(currBuyID, this.gameObject);
        }
        else
        {
            // Only gold-priced characters can be bought here; other price kinds get an error
            // popup.
            if (priceType != PRICE_KIND.GOLD)
            {
                CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_Not_Gold");
                return;
            }

            if (Singleton<GlobalManager>.Instance.UserGold < price)
            {
                CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_Low_Gold_Char");
                return;
            }

            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "BUY", "UI_Buy_Char_Confirm", OnBuyCharacter);
        }
    }

    private void OnBuyCharacter()
    {
        // Gold was checked before the confirmation, so the price is deducted without another check
        // before saving and notifying.
        int price = Singleton<JsonDataManager>.Instance.characterDic[currBuyID].character_price;
        Singleton<GlobalManager>.Instance.BuyCharacter(currBuyID);

        Singleton<GlobalManager>.Instance.UserGold -= price;
        Singleton<GlobalManager>.Instance.SaveData();

        if (buyDelegate != null)
            buyDelegate(currBuyID, this.gameObject);
    }
    /// <summary>
    /// 상점 아이템 ( 광고제거, 시간추가, 인간 되돌리기, 힌트 )구매. 
    /// </summary>
    /// <param name="go"></param>
    private void OnClickShopBuy(GameObject go)
    {
        ShopDataInfo tempInfo = Singleton<JsonDataManager>.Instance.storeDic[currBuyID];
        PRICE_KIND priceType = CommonUtil.EnumParse<PRICE_KIND>(tempInfo.price_type);
        int price = (int)tempInfo.item_price;
        
        // Cash entries go to IAPMng with the product id, gold entries are checked and confirmed,
        // and any other price kind does nothing.
        switch (priceType)
        {
            case PRICE_KIND.CASH:

                Singleton<IAPMng>.Instance.BuyConsumable(Singleton<JsonDataManager>.Instance.storeDic[currBuyID].item_product_id);
                break;
            case PRICE_KIND.GOLD:
                if (Singleton<GlobalManager>.Instance.UserGold < price)
                {
                    CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_Low_Gold_Item");
                    return;
                }

                CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "BUY", "UI_Buy_Item_Confirm", OnBuyShopItem);
                break;
        }
    }

    /// <summary>
    /// Gold was checked in OnClickShopBuy before the confirmation, so the price is taken here and
    /// the contents granted.
    /// </summary>
    private void OnBuyShopItem()
    {
        ShopDataInfo shopInfo = Singleton<JsonDataManager>.Instance.storeDic[currBuyID];
        Singleton<GlobalManager>.Instance.UserGold -= (int)shopInfo.item_price;
        SuccessBuyShopItem(shopInfo);
    }

    /// <summary>
    /// Grants each count above zero, so an entry with reverse 2, time 0 and hint 3 adds two
    /// ADD_BOARD_COUNT and three HINT_ITEM; a character id above zero is also bought.
    /// </summary>
    private void SuccessBuyShopItem(ShopDataInfo info)
    {
        BuyAddItem(ITEM_KIND.ADD_BOARD_COUNT, info.item_reverce_count);
        BuyAddItem(ITEM_KIND.ADD_TIME, info.item_add_time_count);
        BuyAddItem(ITEM_KIND.HINT_ITEM, info.item_hint_count);

        if (info.item_charater_id > 0)
        { 
            Singleton<GlobalManager>.Instance.BuyCharacter(info.item_charater_id);
        } 
        
        Singleton<GlobalManager>.Instance.SaveData();

        // Save happens before the owner is told; the callback gets item_charater_id even for
        // entries without a character, and has no null check.
        buyDelegate(info.item_charater_id, this.gameObject);
    }

    /// <summary>
    /// Counts of zero or below are skipped so they never reach AddItemCount.
    /// </summary>
    private void BuyAddItem(ITEM_KIND kind, int count)
    {
        if (count > 0)
        { 
            Singleton<GlobalManager>.Instance.AddItemCount(kind, count);
        }
    }

    /// <summary>
    /// Clears the price icon, centres the status label at width 135 and disables the small buy
    /// button when equipped; buyButton is null until SetStore has run.
    /// </summary>
    public void SetEquip(bool isEquipped)
    {
        priceSprite.spriteName = string.Empty;

        priceLabel.text = isEquipped? Localization.Get("UI_BuyStart_Equipped") : Localization.Get("UI_BuyStart_Ownership");
        priceLabel.width = 135;
        priceLabel.pivot = UIWidget.Pivot.Center;

        if (buyButton != null)
        {
            buyButton.isEnabled = !isEquipped;
        }
    }
}
