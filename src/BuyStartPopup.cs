/*
 * Runs the pre-game popup for a stage. It shows the stage number and earned stars, sells
 * consumable items for gold or grants one after a rewarded ad, and lets the player browse owned
 * characters in a centring scroll grid to equip or buy them. Awake wires every listener and
 * restores saved ad cooldowns; ShowPopup then turns on the first bottom tab, and
 * OnChangeBottomValue routes that tab to ItemToggle or CharacterToggle. The item toggle sets
 * currectItemKind, which the buy and ad-reward handlers act on, and the centred character sets
 * CurrCharacterKind for the character button. Update runs every frame and shows the cooldown held
 * in currTime.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 게임 시작전 팝업.
/// 캐릭터와 아이템을구매.
/// </summary>
public class BuyStartPopup : PopupBase
{
    /// <summary>
    /// ShowPopup fills {0} with the stage number, so stage 3 shows "STAGE3" on every label in
    /// stageLabel.
    /// </summary>
    public readonly string StageStr = "STAGE{0}";
    public UILabel[] stageLabel;
    public UIToggle[] itemToggles;
    public UILabel goldLabel;
    /// <summary>
    /// Indexed by (int)ITEM_KIND, so the label order must follow the enum and there must be at
    /// least ITEM_KIND.MAX entries.
    /// </summary>
    public UILabel[] itemCountLabel;
    public UILabel itemInfoLabel;
    public UILabel itemNameLabel;
    public UILabel consumeLabel;
    /// <summary>
    /// StarControll walks entries 0 to count-1, so a star count larger than this array would index
    /// past its end.
    /// </summary>
    public StarControll[] stars;

    /// <summary>
    /// Holds the item kind of the last item toggle switched on; OnClickBuy, AdReward and the count
    /// label refresh all act on this kind.
    /// </summary>
    protected ITEM_KIND currectItemKind;
    public UIEventListener startEventListener;
    public UIEventListener buyEventListener;
    public UIEventListener ADEventListener;
    public UIEventListener closeEventListener;
    public UILabel[] ADLabels;
    public UILabel characterNameLabel;
    public UILabel characterInfoLabel;
    public UILabel characterConsumeLabel;
    /// <summary>
    /// SetCharaterInfo enlarges entry 1 after resizing all entries, so this array needs at least
    /// two sprites.
    /// </summary>
    public UISprite[] consumeSprite;
    public UIEventListener leftEventListener;
    public UIEventListener rightEventListener;
    public UIEventListener characterBuyEventListener;
    public UIButton characterBuyButton;
    public UILabel[] buttonLabels;

    public UIToggle[] toggle;
    public UIGrid grid;

    /// <summary>
    /// Invoked without a null check after each item purchase, so it must be assigned before the buy
    /// button can be pressed.
    /// </summary>
    public RefleshGold refleshGold; 

    private UICenterOnChild centerCild;
    private UIScrollView scrollView;
    private int currCharacterKind;
    protected int CurrCharacterKind
    {
        get{return currCharacterKind;}
        set{currCharacterKind = value;}
    }

    /// <summary>
    /// End of the ad cooldown for the selected item; Update compares it with the current time each
    /// frame.
    /// </summary>
    private System.DateTime currTime;
    /// <summary>
    /// Holds one cooldown end time per item kind, indexed by (int)ITEM_KIND and sized by
    /// ITEM_KIND.MAX.
    /// </summary>
    private System.DateTime[] adTimer = new System.DateTime[(int)ITEM_KIND.MAX];
    
    private UIButton adButton;
    private int stage = 0;
    /// <summary>
    /// Set once by CreateCharacter, so the character cards are instantiated only the first time the
    /// character tab opens on this instance.
    /// </summary>
    private bool isCreate;

    /// <summary>
    /// All item toggles share OnChangeValue and all bottom tabs share OnChangeBottomValue; each
    /// handler reads UIToggle.current to tell which toggle fired.
    /// </summary>
    protected override void Awake()
    {  
        base.Awake();
        startEventListener.onClick = OnClickStart;
        buyEventListener.onClick = OnClickBuy;
        ADEventListener.onClick = OnClickAD;
        characterBuyEventListener.onClick = OnClickCharaterBuy;
        closeEventListener.onClick = OnClickClose;

        for (int i = 0; i < itemToggles.Length; i++)
        {
            EventDelegate.Add(itemToggles[i].onChange, OnChangeValue);
        }

        for (int i = 0; i < toggle.Length; i++)
        {
            EventDelegate.Add(toggle[i].onChange, OnChangeBottomValue);
        }

        centerCild = grid.GetComponent<UICenterOnChild>();
        scrollView = grid.GetComponentInParent<UIScrollView>();
        // The UICenterOnChild on the grid reports the card that lands in the middle, which drives
        // the character info panel.
        centerCild.onCenter = OnCenterItem;

        
        // Reads the cooldown end times that SaveAdTime writes under the key "ADTIMER_" plus the
        // item index.
        adTimer[0] = CommonUtil.StringToDateTime(PlayerPrefs.GetString("ADTIMER_" + 0, string.Empty));
        adTimer[1] = CommonUtil.StringToDateTime(PlayerPrefs.GetString("ADTIMER_" + 1, string.Empty));
        adTimer[2] = CommonUtil.StringToDateTime(PlayerPrefs.GetString("ADTIMER_" + 2, string.Empty));

        // This UIButton is enabled or disabled by Update depending on the remaining cooldown.
        adButton = ADEventListener.GetComponent<UIButton>();
    }
    
    /// <summary>
    /// Turns every star off and then lights the first starCount, so with five stars and starCount 2
    /// only stars 0 and 1 stay on.
    /// </summary>
    public void ShowPopup(int stage, int starCount)
    {
        base.ShowPopup();
        this.StarControll(stars.Length, false);
        this.StarControll(starCount, true);
        for (int i = 0; i < stageLabel.Length; i++)
        {
            stageLabel[i].text = string.Format(StageStr, stage);
        }
        
        // Setting the first bottom tab with notify raises its onChange, so OnChangeBottomValue
        // fills that tab before the popup is seen.
        toggle[0].Set(true, true);

        // Registers the popup for escape handling; ClosePopup removes it again.
        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    /// <summary>
    /// 캐릭터가 가운데에 있을 시
    /// </summary>
    /// <param name="centeredObject"></param>
    private void OnCenterItem(GameObject centeredObject)
    {
        // Ignores centring on empty space or on a child without CharacterGenerate, so only a
        // character card updates the panel.
        if(centeredObject == null)
            return;
        
        CharacterGenerate collidedCharacter = centeredObject.GetComponent<CharacterGenerate>();
        if(collidedCharacter == null)
            return;
        
        SetCharaterInfo(collidedCharacter.Kind);
        
    }

    /// <summary>
    /// 선택한 토글이 변화하면.
    /// </summary>
    private void OnChangeValue()
    {
        // UIToggle.current is the toggle that raised onChange; events fire for toggles going off
        // too, so only the one turned on is handled.
        UIToggle toggle = UIToggle.current;

        if (toggle == null)
            return;

        if (toggle.value == false)
            return;

        // The toggle's GameObject name must equal an ITEM_KIND member name for this parse to map
        // it to an item.
        ITEM_KIND kind = CommonUtil.EnumParse<ITEM_KIND>(toggle.name);

        currectItemKind = kind;

        itemInfoLabel.text = Localization.Get(string.Format("UI_Item_Info_{0}", (int)kind));
        itemNameLabel.text = Localization.Get(string.Format("UI_Item_Name_{0}", (int)kind));
        consumeLabel.text = Singleton<JsonDataManager>.Instance.itemDic[(int)kind].item_price.ToString();

        goldLabel.text = Singleton<GlobalManager>.Instance.UserGold.ToString();

        // Switches the shown cooldown to the selected item, so each item keeps its own ad timer.
        currTime = adTimer[(int)kind];
    }
    /// <summary>
    /// 별 가시성 설정.
    /// </summary>
    /// <param name="count"></param>
    /// <param name="isEnable"></param>
    public void StarControll(int count, bool isEnable)
    {
        // Changes only the first count stars; the rest keep their state.
        for (int i = 0; i < count; i++)
        {
            stars[i].EnableStar(isEnable);
        }
    }

    /// <summary>
    /// 게임 시작 버튼
    /// </summary>
    /// <param name="go"></param>
    public void OnClickStart(GameObject go)
    {
        // Picks a number from 0 to 999 that is compared with adIndex below; every branch ends in
        // NextScene, so the roll and the difficulty only decide which branch runs.
        int random = UnityEngine.Random.Range(0, 1000);
        int adIndex = 0;

        //10퍼확률로 보상
        if (Singleton<GlobalManager>.Instance.SelectDifficult < ConstCollect.AD_RATIO_CHANGE_STAGE)
        {
            // A threshold of 100 out of 1000 values is the 10 percent chance.
            adIndex = 100;
        }
        else
        {
            // Higher difficulties use 300 of 1000, a 30 percent chance.
            adIndex = 300;
        }

        // A saved no-ad purchase skips the difficulty check and the roll entirely.
        if (Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            NextScene();
        }
        else
        { 
            // Only difficulties strictly between AD_BLOCK_DIFFICULT and AD_BLOCK_ALL reach the
            // roll.
            if (Singleton<GlobalManager>.Instance.SelectDifficult > ConstCollect.AD_BLOCK_DIFFICULT
                && Singleton<GlobalManager>.Instance.SelectDifficult < ConstCollect.AD_BLOCK_ALL)
            {
                if (random < adIndex)
                {
                    NextScene();
                }
                else
                {
                    NextScene();
                }
            }
            else
            { 
                NextScene();
            }
        }
    }

    /// <summary>
    /// Shows the loading popup before asking Unity to load the scene named "InGame", which must be
    /// in the build settings.
    /// </summary>
    private void NextScene()
    {
        Singleton<LoadingPopup>.Instance.EnablePopup(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("InGame");
    }

    /// <summary>
    /// 아이템 구매 버튼
    /// </summary>
    /// <param name="go"></param>
    public void OnClickBuy(GameObject go)
    {
        //골드.골드만큼 있는지 체크.
        int consumeGold = Singleton<JsonDataManager>.Instance.itemDic[(int)currectItemKind].item_price;
        // Nothing changes when gold is short: with 50 gold and a price of 80 the method returns
        // before any deduction.
        if (Singleton<GlobalManager>.Instance.UserGold < consumeGold)
        {
            UnityEngine.Debug.Log("Enough money");

            return;
        }
        // Gold is taken and the item added before SaveData, so the saved state holds both changes;
        // labels and the event report follow.
        Singleton<GlobalManager>.Instance.UserGold -= consumeGold;
        Singleton<GlobalManager>.Instance.AddItemCount(currectItemKind, 1);

        goldLabel.text = Singleton<GlobalManager>.Instance.UserGold.ToString();

        Singleton<GlobalManager>.Instance.SaveData();

        // 라벨등.갱신(임시)
        SetItemCountLabel(currectItemKind);
        refleshGold();


        // Passes the item kind and the gold actually spent to Event_Controller.
        Singleton<Event_Controller>.Instance.Buy_Item((int)currectItemKind, consumeGold);

    }
    /// <summary>
    /// 광고 시청
    /// </summary>
    /// <param name="go"></param>
    public void OnClickAD(GameObject go)
    {
        // Uses the Unity Ads rewarded video when one is ready and otherwise falls back to
        // AdManager; both are given AdReward as the completion delegate.
        if (Singleton<Unity_ads>.Instance.isReadyRewardVideo())
        {
            Singleton<Unity_ads>.Instance.SetDelegate(AdReward);
            Singleton<Unity_ads>.Instance.ShowRewardedAd();
        }
        else
        {
            Singleton<AdManager>.Instance.SetRewardVideoDlegate(AdReward);
            Singleton<AdManager>.Instance.ShowRewardVidieoAd();
        }
    }

    /// <summary>
    /// 광고 보상
    /// </summary>
    private void AdReward()
    { 
        // Grants one of the selected item, saves, refreshes its count label and starts that item's
        // cooldown.
        Singleton<GlobalManager>.Instance.AddItemCount(currectItemKind, 1);

        Singleton<GlobalManager>.Instance.SaveData();
       
        SetItemCountLabel(currectItemKind);

        // The cooldown is five minutes from now, so a reward at 10:00 keeps the ad button disabled
        // until 10:05.
        SaveAdTime(currectItemKind, System.DateTime.Now.AddMinutes(5));

    } 

    /// <summary>
    /// Closing attaches ClosePopup to the first tween's onFinished so the popup is closed only
    /// after the closing animation; opening clears that list so a leftover ClosePopup does not fire
    /// while opening.
    /// </summary>
    protected override void PlayTween(bool isFoward,bool isReset = false)
    {
        if (isFoward == false)
        {
            if(popupTweens[0] != null) 
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
        }
        else 	
        {
            popupTweens[0].onFinished.Clear();
        }
        base.PlayTween(isFoward,isReset);
    }

    /// <summary>
    /// 닫기
    /// </summary>
    /// <param name="go"></param>
    public void OnClickClose(GameObject go)
    {
        // Closing goes through the backward tween instead of calling ClosePopup directly, so the
        // animation plays first.
        PlayTween(false);
    }

    public void SetItemCountLabel(ITEM_KIND kind)
    {
        // Shows the owned count that GlobalManager reports for the kind, in the label at that
        // kind's index.
        itemCountLabel[(int)kind].text = Singleton<GlobalManager>.Instance.GetItemCount(kind).ToString();
    }

    /// <summary>
    /// 캐릭터의 정보를셋팅
    /// </summary>
    /// <param name="kind"></param>
    private void SetCharaterInfo(int kind)
    {
        // kind is the characterDic key; the localisation keys are built from the record's
        // character_id instead.
        CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[kind];

        CurrCharacterKind = kind;
        characterNameLabel.text = Localization.Get(string.Format("UI_Char_Name_{0}", tempInfo.character_id));
        characterInfoLabel.text = Localization.Get(string.Format("UI_Char_Info_{0}", tempInfo.character_id));
        characterConsumeLabel.text = tempInfo.character_price.ToString();
        //돈의 종류.
        switch (CommonUtil.EnumParse<PRICE_KIND>(tempInfo.character_price_type))
        {
            // GOLD prices use the cash icon at 30 by 25 and pelican prices the wing icon at 30 by
            // 40; sprite 1 then grows by 5, e.g. to 35 by 30 for gold. Other price kinds leave the
            // sprites as they were.
            case PRICE_KIND.GOLD:
                for(int i=0;i<consumeSprite.Length;i++) 
                { 
                    consumeSprite[i].spriteName = "result_cash_icon";
                    consumeSprite[i].width = 30;
                    consumeSprite[i].height = 25;
                }
                consumeSprite[1].width += 5;
                consumeSprite[1].height += 5;
                break;
            case PRICE_KIND.TOTAL_PELICON:
                for (int i = 0; i < consumeSprite.Length; i++)
                {
                    consumeSprite[i].spriteName = "wing_1";
                    consumeSprite[i].width = 30;
                    consumeSprite[i].height = 40;
                }
                consumeSprite[1].width += 5;
                consumeSprite[1].height += 5;
                break;
        }


        SetCharaterBuyButton(kind);
    }

    private void SetCharaterBuyButton(int kind)
    {
        // Checks the equipped state before ownership, since an equipped character is also owned;
        // equipped gives a disabled button, owned or unowned an active one with different text.
        BoxCollider boxCollider = characterBuyButton.GetComponent<BoxCollider>();
        if (Singleton<GlobalManager>.Instance.OnSelectCharaterEquip(kind))
        {
            // Disabling the BoxCollider stops clicks, and the Disabled state changes only the
            // look.
            boxCollider.enabled = false;
            characterBuyButton.SetState(UIButtonColor.State.Disabled, true);
            for (int i = 0; i < buttonLabels.Length; i++)
            {
                buttonLabels[i].text = Localization.Get("UI_BuyStart_Equipped");
            }
        }
        else if(Singleton<GlobalManager>.Instance.CharacterOwnership(kind))
        {
            boxCollider.enabled = true;
            characterBuyButton.SetState(UIButtonColor.State.Normal, true);
            for (int i = 0; i < buttonLabels.Length; i++)
            {
                buttonLabels[i].text = Localization.Get("UI_BuyStart_Ownership");
            }
        }
        else
        {
            boxCollider.enabled = true;
            characterBuyButton.SetState(UIButtonColor.State.Normal, true);
            for (int i = 0; i < buttonLabels.Length; i++)
            {
                buttonLabels[i].text = Localization.Get("UI_BuyStart_Buy_Charactor");
            }
        }
    }

    /// <summary>
    /// 캐릭터 구매
    /// </summary>
    /// <param name="go"></param>
    private void OnClickCharaterBuy(GameObject go)
    {
        // An owned character goes straight to an equip confirmation; an unowned one must have a
        // GOLD price and enough gold before the buy confirmation opens.
        CharacterDataInfo tempInfo = Singleton<JsonDataManager>.Instance.characterDic[currCharacterKind];
        PRICE_KIND priceType = CommonUtil.EnumParse<PRICE_KIND>(tempInfo.character_price_type);
        int price = tempInfo.character_price;

        if (Singleton<GlobalManager>.Instance.CharacterOwnership(currCharacterKind))
        { 
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "EQUIP", "UI_Use_Char_Confirm",OnBuyCharacter);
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

    /// <summary>
    /// Both confirmations call this, so ownership is checked again here to choose between equipping
    /// and buying.
    /// </summary>
    private void OnBuyCharacter()
    { 
        if (Singleton<GlobalManager>.Instance.CharacterOwnership(currCharacterKind))
        {
            Singleton<GlobalManager>.Instance.SelectCharacter(currCharacterKind);
            Singleton<GlobalManager>.Instance.SaveData();
            SetCharaterBuyButton(CurrCharacterKind);

            Singleton<Event_Controller>.Instance.Equip_Char(currCharacterKind);
        }
        else
        {
            // Gold was checked in OnClickCharaterBuy before the confirmation, so the price is
            // deducted here without another check.
            int price = Singleton<JsonDataManager>.Instance.characterDic[currCharacterKind].character_price;
            Singleton<GlobalManager>.Instance.BuyCharacter(currCharacterKind);

            Singleton<GlobalManager>.Instance.UserGold -= price;
            goldLabel.text = Singleton<GlobalManager>.Instance.UserGold.ToString();
            // The character now counts as owned, so the button switches to the ownership label.
            SetCharaterBuyButton(currCharacterKind);
            Singleton<GlobalManager>.Instance.SaveData();

            Singleton<Event_Controller>.Instance.Buy_Char(currCharacterKind, price);
        }

        
    }
     

    /// <summary>
    /// The bottom tab's GameObject name must equal a TOGGLE_KIND member name; other values fall
    /// through the switch and do nothing.
    /// </summary>
    private void OnChangeBottomValue()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle == null)
            return;

        if (toggle.value == false)
            return;

        switch (CommonUtil.EnumParse<TOGGLE_KIND>(toggle.name))
        {
            case TOGGLE_KIND.CHARACTER_KIND :
                CharacterToggle();
                break;
            case TOGGLE_KIND.ITEM_KIND:
                ItemToggle();
                break;
        }
    }

    private void ItemToggle()
    {
        if (UIToggle.current != null)
        {
            // 이벤트 메시지를 보낸 토글을 null로 지움
            UIToggle.current = null;

            // Turning on the first item toggle with notify runs OnChangeValue, which fills the
            // item name, price, gold and cooldown.
            itemToggles[0].Set(true, true);
        }

        // Refreshes the count label for every kind from 0 to ITEM_KIND.MAX - 1.
        for (int i =0; i <(int)ITEM_KIND.MAX;i++)
        {
            SetItemCountLabel((ITEM_KIND)i);
        }
    }

    private void CharacterToggle()
    {
        // Starts from the character GlobalManager has selected, so the button shows its state
        // before any card is centred.
        CurrCharacterKind = Singleton<GlobalManager>.Instance.GetCharacterKind;
        CreateCharacter();
        SetCharaterBuyButton(CurrCharacterKind);
    }

    private void CreateCharacter()
    { 
        if(isCreate)
            return;

        isCreate = true;

        // Loads the card prefab from the Resources path "Character/StoreCharacter"; each owned
        // character gets one copy.
        var origin = Resources.Load("Character/StoreCharacter") as GameObject;

        // Only characters the player owns get a card, named "character_" plus their key.
        foreach (KeyValuePair<int, CharacterDataInfo> pair in Singleton<JsonDataManager>.Instance.characterDic)
        {
            if(Singleton<GlobalManager>.Instance.CharacterOwnership(pair.Key) == false)
                continue;

            GameObject tempObject = (GameObject)Instantiate(origin);
            tempObject.name = string.Format("character_{0}", pair.Key);
            // Each card is parented under the grid and its local position and scale reset, so
            // grid.Reposition can lay them out evenly.
            tempObject.transform.parent = grid.transform;
            tempObject.transform.localPosition = Vector3.zero;
            tempObject.transform.localScale = Vector3.one;

            tempObject.GetComponent<CharacterGenerate>().SetCharacter(pair.Key);
        }

        grid.Reposition();
    }

    /// <summary>
    /// Sets the same localised text on every label in ADLabels.
    /// </summary>
    private void SetADLabel(string str)
    {
        string text = Localization.Get(str);

        for (int i = 0; i < ADLabels.Length; i++)
        {
            ADLabels[i].text = text;
        } 
    }

    public void Update()
    {
        // A positive span means the cooldown is still running; with currTime at its default value
        // the span is negative and the ad button is enabled.
        TimeSpan timeSpan = currTime - System.DateTime.Now;

        if (timeSpan.TotalSeconds > 0)
        {
            // Shows minutes and two-digit seconds, so 4 minutes 7 seconds left reads "4:07".
            SetADLabel(string.Format("{0}:{1:d2}", timeSpan.Minutes, timeSpan.Seconds));
            adButton.isEnabled = false;
        }
        else
        {
            SetADLabel("UI_POPUP_AD_REWARD");
            adButton.isEnabled = true;
        }
    }

    /// <summary>
    /// Saves the time to PlayerPrefs under the key read in Awake, stores it in adTimer and also
    /// makes it the shown cooldown.
    /// </summary>
    public void SaveAdTime(ITEM_KIND kind, System.DateTime time)
    {
        PlayerPrefs.SetString("ADTIMER_" + (int)kind, CommonUtil.DateTimeToString(time));
        adTimer[(int)kind] = time;

        currTime = time; 
    }

    /// <summary>
    /// Undoes the escape registration made in ShowPopup.
    /// </summary>
    protected override void ClosePopup()
    {
        base.ClosePopup();
        Singleton<PopupManager>.Instance.DelEscape(this);
    }
}
