/*
 * Runs the shop popup, whose toggle tabs rebuild a UIGrid of StoreItem prefabs. The character tab
 * lists characters from JsonDataManager, and the item and package tabs list shop entries of that
 * type whose linked character is not yet owned. Each entry's GenerateStore gets a buyDelegate:
 * OnBuyItem for things still for sale, or EquipCharacter for owned characters. A purchase that
 * results in ownership falls through to EquipCharacter, which moves the equipped mark, selects the
 * character in GlobalManager, notifies useCharacter and saves. Closing plays the hide tween first,
 * and ClosePopup runs only when that tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorePopup : PopupBase
{
    public UIToggle[] toggle;

    public UIGrid grid;

    public ActionDelegate closeAction;

    public ActionDelegate goldRefleshAction;

    public UIEventListener closeEventListener;

    public UILabel goldLabel;

    public UILabel totalPelliconLabel;

    private TOGGLE_KIND currKind = TOGGLE_KIND.NONE;

    protected TOGGLE_KIND currectKind;

    private UICenterOnChild centerCild;

    private UIScrollView scrollView;

    public IntDelegate useCharacter;

    /// <summary>
    /// Entry that currently shows the equipped mark. EquipCharacter clears it before marking the
    /// new entry.
    /// </summary>
    private GenerateStore equipped;

    protected override void Awake()
    {
        base.Awake();

        // The UIScrollView is taken from the grid's parent object, so the grid must sit directly
        // under it.
        scrollView = grid.transform.parent.GetComponent<UIScrollView>();

        closeEventListener.onClick = OnClickClose;

        for (int i = 0; i < toggle.Length; i++)
        {
            EventDelegate.Add(toggle[i].onChange, OnChangeValue);
        }
    }

    public void ShowPopup(int toggleNum = 0)
    {
        base.ShowPopup();

        TotalPelicon();

        // Resetting currKind makes the toggle change below rebuild the list even when the same tab
        // was open last time.
        currKind = TOGGLE_KIND.NONE;

        toggle[toggleNum].Set(true);

        scrollView.ResetPosition();

        RefleshUserGold();

        PopupManager.Instance.AddEscape(this);
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();

        if (goldRefleshAction != null)
        {
            goldRefleshAction();
        }

        RefleshUserGold();

        toggle[0].Set(false);

        PopupManager.Instance.DelEscape(this);
    }

    public void OnClickClose(GameObject go)
    {
        if (closeAction != null)
        {
            closeAction();
        }

        PlayTween(false);
    }

    private void OnChangeValue()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle == null)
            return;
        // Deselect events are ignored, so only the toggle being turned on triggers a rebuild.
        if (!toggle.value)
            return;
        // The toggle's GameObject name must match a TOGGLE_KIND member name.
        TOGGLE_KIND selectedKind = CommonUtil.EnumParse<TOGGLE_KIND>(toggle.name);

        if (currKind == selectedKind)
            return;
        
        DestroyGridChild();

        currKind = selectedKind;

        switch(selectedKind)
        {
            case TOGGLE_KIND.CHARACTER_KIND:
                CreateCharacterShopList();
                break;
            case TOGGLE_KIND.ITEM_KIND:
            case TOGGLE_KIND.PACKAGE_KIND:
                CreateShopList(selectedKind);
                break;
        }

        scrollView.ResetPosition();
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays constant while this
    /// loop walks the children.
    /// </summary>
    private void DestroyGridChild()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
            Destroy(grid.transform.GetChild(i).gameObject);
    }

    private void CreateCharacterShopList()
    {
        IAPMng.Instance.buyDelegate = OnBuyItem;

        GameObject StorePrefab = Resources.Load("Store/StoreItem") as GameObject;

        foreach (KeyValuePair<int, CharacterDataInfo> dic in JsonDataManager.Instance.characterDic)
        {
            // Unowned characters with the EVENT price type are not offered. Owned characters are
            // listed with a "0_" name prefix and a click that equips instead of buying.
            if (GlobalManager.Instance.CharacterOwnership(dic.Key) == false)
            {
                if(dic.Value.character_price_type.Equals("EVENT"))
                {
                    continue;
                }

                GameObject go = (GameObject)GameObject.Instantiate(StorePrefab);
                go.name = string.Format("store_{0}", dic.Key);
                go.transform.parent = grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GenerateStore gsscript = go.GetComponent<GenerateStore>();
                gsscript.SetStore(TOGGLE_KIND.CHARACTER_KIND, dic.Key);

                gsscript.buyDelegate = OnBuyItem;
            }
            else
            {
                GameObject go = (GameObject)GameObject.Instantiate(StorePrefab);
                go.name = string.Format("0_store_{0}", dic.Key);
                go.transform.parent = grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GenerateStore gsscript = go.GetComponent<GenerateStore>();
                gsscript.SetStore(TOGGLE_KIND.CHARACTER_KIND, dic.Key);
                gsscript.buyDelegate = EquipCharacter;

                // The entry for the character GlobalManager reports as equipped is remembered in
                // equipped.
                if (GlobalManager.Instance.OnSelectCharaterEquip(dic.Key))
                {
                    gsscript.SetEquip(true);

                    equipped = gsscript;
                }
                else
                {
                    gsscript.SetEquip(false);
                }
            }
        }

        grid.repositionNow = true;
    }

    private void OnBuyItem(int characterId, GameObject go)
    {
        // Gold is refreshed first, whatever the outcome. If the character is still not owned
        // afterwards, nothing else happens.
        RefleshUserGold();

        if (GlobalManager.Instance.CharacterOwnership(characterId) == false)
        {
            return;
        }

        grid.repositionNow = true;

        scrollView.ResetPosition();

        EquipCharacter(characterId, go);

        // The "0_" prefix makes a bought entry's name match the names given to owned characters at
        // build time.
        go.name = string.Format("0_{0}", go.name);

        grid.repositionNow = true;
    }

    private void EquipCharacter(int characterId, GameObject go)
    {
        if (GlobalManager.Instance.CharacterOwnership(characterId) == false)
        {
            return;
        }

        GlobalManager.Instance.SelectCharacter(characterId);

        if (equipped != null)
            equipped.SetEquip(false);

        equipped = go.GetComponent<GenerateStore>();

        equipped.SetEquip(true);

        if(useCharacter != null)
        {
            useCharacter(characterId);
        }

        GlobalManager.Instance.SaveData();
    }

    private void CreateShopList(TOGGLE_KIND kind)
    {
        GameObject StorePrefab = Resources.Load("Store/StoreItem") as GameObject;
        foreach (KeyValuePair<int, ShopDataInfo> dic in JsonDataManager.Instance.storeDic)
        {
            // item_type strings are parsed into the same enum as the tab names, so only entries of
            // the selected tab are built.
            if(CommonUtil.EnumParse<TOGGLE_KIND>(dic.Value.item_type) == kind)
            {
                if (GlobalManager.Instance.CharacterOwnership(dic.Value.item_charater_id))
                {
                    continue;
                }

                GameObject go = (GameObject)GameObject.Instantiate(StorePrefab);
                // D2 pads the key to two digits, so key 3 gives store_03.
                go.name = string.Format("store_{0:D2}", dic.Key);
                go.transform.parent = grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GenerateStore gsscript = go.GetComponent<GenerateStore>();
                gsscript.SetStore(kind, dic.Key);

                gsscript.buyDelegate = OnBuyItem;
            }
        }

        grid.repositionNow = true;
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        // On close, ClosePopup is added to the first tween's onFinished, so teardown waits for the
        // hide animation. On open, that list is cleared so a queued ClosePopup does not fire when
        // the show animation ends.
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
   
    private void RefleshUserGold()
    {
        if(goldLabel == null)
        {
            return;
        }

        goldLabel.text = GlobalManager.Instance.UserGold.ToString();
    }

    private void TotalPelicon()
    {
        totalPelliconLabel.text = GlobalManager.Instance.TotalPelicon.ToString();
    }
}
