/*
 * Shows one day's cell in the daily login reward popup. Init fills the icon, count and day label
 * from a reward id (an EVENT_ITEM_TYPE), and sets the button and frame from the LOGIN_REWARD
 * state. A click runs GetDailyReward, which passes the id, count and zero-based day to
 * getDailyRewardDelegate and greys the cell out through SetComplete. SetNow highlights the current
 * day's cell unless it was already received.
 */
using UnityEngine;

public class LoginRewardItem : MonoBehaviour
{
    public UISprite itemSprite;
    public UILabel itemCount;
    public UISprite daySprite;
    public UILabel dayLabel;
    public UISprite edgeSprite;
    public UISprite blindSprite;
    public GameObject checkObject;

    public CharacterGenerate character;

    public DailyDegate getDailyRewardDelegate;

    public UIButton getButton;

    public UILabel characterInfoLabel;

    private int item_id;
    private int item_count;
    private int item_day;

    public LOGIN_REWARD rewardState;

    /// <summary>
    /// day is one-based for display and stored minus one; for example, day 3 is labelled day 3 and
    /// handed on as 2. For a character reward, value is the character id and SetCharInfo replaces
    /// the count text with the character's name, while an unknown id leaves the item sprite as it
    /// is.
    /// </summary>
    public void Init(int id, int value, int day, LOGIN_REWARD state)
    {
        item_id = id;
        item_count = value;
        item_day = day - 1;
        itemCount.text = "X " + item_count;
        dayLabel.text = string.Format(Localization.Get("UI_POPUP_DAILY_DAY", true), day);
        character.gameObject.SetActive(false);
        rewardState = state;
        switch ((EVENT_ITEM_TYPE)id)
        {
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT:
                itemSprite.spriteName = "item_hint";
                itemSprite.MakePixelPerfect();
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_TIMER:
                itemSprite.spriteName = "item_time_add";
                itemSprite.MakePixelPerfect();
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN:
                itemSprite.spriteName = "item_return";
                itemSprite.MakePixelPerfect();
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_GOLD:
                itemSprite.spriteName = "gold";
                itemSprite.MakePixelPerfect();
                // Gold is drawn at 0.6 of its pixel-perfect size.
                itemSprite.transform.localScale = Vector3.one * 0.6f;
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER:
                if(Singleton<JsonDataManager>.Instance.characterDic.ContainsKey(value))
                    SetCharInfo(value);
                break;
        }

        // A reward already received gets its button disabled by SetComplete and no click handler,
        // and the method returns before the normal styling is applied.
        if(rewardState == LOGIN_REWARD.RECEIVED)
        {
            SetComplete(true);
            return;
        }

        // The button is clickable only in the ENABLE state; other unreceived states keep the
        // normal frame with the button disabled.
        if(rewardState == LOGIN_REWARD.ENABLE)
        {
            getButton.isEnabled = true;
        }
        else
        {
            getButton.isEnabled = false;
        }
        edgeSprite.spriteName = "reward_day_outline_normal";
        daySprite.spriteName = "reward_day_normal";
        blindSprite.gameObject.SetActive(false);
        checkObject.SetActive(false);

        EventDelegate.Add(getButton.onClick, GetDailyReward);
    }

    /// <summary>
    /// Swaps the item icon for a character model and takes the name and optional info text from
    /// localization keys built from the id.
    /// </summary>
    public void SetCharInfo(int char_id)
    {
        itemSprite.gameObject.SetActive(false);
        character.gameObject.SetActive(true);       
        character.SetCharacter(char_id);
        itemCount.text = Localization.Get(string.Format("UI_Char_Name_{0}", char_id), true);
        if(characterInfoLabel != null)
            characterInfoLabel.text = Localization.Get(string.Format("UI_Char_Info_{0}", char_id), true);
    }

    public void SetComplete(bool isBlind)
    {
        blindSprite.gameObject.SetActive(isBlind);
        checkObject.SetActive(isBlind);
        getButton.isEnabled = false;
        edgeSprite.spriteName = "reward_day_outline_off";
        daySprite.spriteName = "reward_day_normal_off";
    }

    public void SetNow()
    {
        if(rewardState == LOGIN_REWARD.RECEIVED)
        {
            SetComplete(true);
        }
        else
        {
            edgeSprite.spriteName = "reward_day_outline_on";
            daySprite.spriteName = "reward_day_normal_on";
        }
    }

    /// <summary>
    /// The cell greys out even when no delegate is set.
    /// </summary>
    public void GetDailyReward()
    {
        if(getDailyRewardDelegate != null)
        {
            getDailyRewardDelegate(item_id, item_count, item_day);
        }
        SetComplete(true);
    }
}
