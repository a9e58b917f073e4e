/*
 * Drives one character card in a selection list. SetStore binds the card to a character id, shows
 * the model and sets the label and button through SetButton, which picks among equipped, owned and
 * unowned layouts from GlobalManager. Clicking an owned card hands the id to buyDelegate; clicking
 * an unowned one checks that the price is gold and affordable, then opens a confirmation whose
 * callback, OnBuyCharacter, deducts gold, saves, notifies the owner and refreshes the card.
 */
using UnityEngine;

public class GenerateSelect : MonoBehaviour
{
    public UISprite cardBackSprite;
    public UILabel nameLabel;
    public UILabel infoLabel;
    public UIEventListener buyEventListner;
    public UISprite priceSprite;
    public UILabel priceLabel;
    public CharacterGenerate character;

    /// <summary>
    /// Character id shown on this card, set by SetStore and read by every handler.
    /// </summary>
    private int currBuyID;

    /// <summary>
    /// Owner callback given the character id and this card's GameObject after an owned card is
    /// clicked or a purchase completes.
    /// </summary>
    public BuyDelegate buyDelegate;
    public GameObject eventObject;

    private UIButton buyButton;
    
    public void SetStore(int id)
    {
        currBuyID = id;
        eventObject.SetActive(false);

        character.gameObject.SetActive(true);

        cardBackSprite.spriteName = "shop_character_bg";

        // buyButton is fetched here, so SetButton and SetEquip rely on SetStore having run first.
        buyButton = buyEventListner.GetComponent<UIButton>(); 

        SetButton(currBuyID);
        character.SetCharacter(currBuyID);
        buyEventListner.onClick = OnClickCharaterBuy;

    }

    private void SetButton(int id)
    {
        CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[id];
        nameLabel.text = Localization.Get(string.Format("UI_Char_Name_{0}", tempInfo.character_id));
        infoLabel.text = Localization.Get(string.Format("UI_Char_Info_{0}", tempInfo.character_id));
      
        if (Singleton<GlobalManager>.Instance.CharacterOwnership(id))
        {
            // Owned layout: the price icon is hidden and the label centred at width 135 to hold
            // the status text.
            priceSprite.enabled = false;
            priceLabel.transform.localPosition = new Vector3(0, 0, 0);
            priceLabel.width = 135;

            eventObject.SetActive(false);
            if (Singleton<GlobalManager>.Instance.OnSelectCharaterEquip(id))
            {
                priceLabel.text = Localization.Get("UI_BuyStart_Equipped");
                buyButton.isEnabled = false;

                buyButton.normalSprite = "stage_btn_lock";
                
            }
            else
            {
                priceLabel.text = Localization.Get("UI_BuyStart_Ownership"); 
                buyButton.isEnabled = true;

                buyButton.normalSprite = "stage_btn_buy";
            }
        }
        else
        {
           
            priceSprite.enabled = true;
            
            // Unowned layout: the label moves 23 units right and narrows to 90 to leave room for
            // the price icon.
            priceLabel.transform.localPosition = new Vector3(23, 0, 0);
            priceLabel.width = 90;
            eventObject.SetActive(true);
             priceLabel.text = tempInfo.character_price.ToString();
        }
    }

    private void OnClickCharaterBuy(GameObject go)
    {
        CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[currBuyID];
        PRICE_KIND priceType = CommonUtil.EnumParse<PRICE_KIND>(tempInfo.character_price_type);
        int price = tempInfo.character_price;

        if (Singleton<GlobalManager>.Instance.CharacterOwnership(currBuyID))
        {
            // Owned cards call buyDelegate without a null check and then refresh from
            // GlobalManager.
            buyDelegate(currBuyID, this.gameObject);
            SetButton(currBuyID);
        }
        else
        {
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
        // Gold was checked in OnClickCharaterBuy before the confirmation, so the price is deducted
        // here without another check.
        int price = Singleton<JsonDataManager>.Instance.characterDic[currBuyID].character_price;
        Singleton<GlobalManager>.Instance.BuyCharacter(currBuyID);

        Singleton<GlobalManager>.Instance.UserGold -= price;
        Singleton<GlobalManager>.Instance.SaveData();

        if(buyDelegate != null)
            buyDelegate(currBuyID, this.gameObject);

        SetButton(currBuyID);
    }

    /// <summary>
    /// Clears the price icon and centres the label, but the closing SetButton rebuilds the label
    /// text and button state from GlobalManager's data.
    /// </summary>
    public void SetEquip(bool isEquipped)
    {
        priceSprite.spriteName = string.Empty; 

        priceLabel.text = isEquipped ? Localization.Get("UI_BuyStart_Equipped") : Localization.Get("UI_BuyStart_Ownership");
        priceLabel.width = 135;
        priceLabel.pivot = UIWidget.Pivot.Center;

        if (buyButton != null)
        {
            buyButton.isEnabled = !isEquipped;
        }

        SetButton(currBuyID);
    }

    public bool CheckEquip()
    { 
         // Reports whether GlobalManager has this card's character selected.
         return Singleton<GlobalManager>.Instance.OnSelectCharaterEquip(currBuyID);
    }
}
