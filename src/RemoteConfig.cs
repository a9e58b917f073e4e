using UnityEngine;

/// <summary>
/// The values FRC_Controller copies from Remote Config. Until a fetch the percentages stay 0,
/// which readers take as "not fetched", and the ad frequencies keep a non-zero default because
/// GameMng divides by them.
/// </summary>
public class RemoteConfig : Singleton<RemoteConfig>
{
    /// <summary>
    /// Same values as the global EVENT_ITEM_TYPE, so the two cast into each other.
    /// </summary>
    public enum EVENT_ITEM_TYPE
    {
        EVENT_ITEM_TYPE_NONE = -1,
        EVENT_ITEM_TYPE_HINT,
        EVENT_ITEM_TYPE_TIMER,
        EVENT_ITEM_TYPE_RETURN,
        EVENT_ITEM_TYPE_GOLD,
        EVENT_ITEM_TYPE_CHARACTER,
        EVENT_ITEM_TYPE_MAX
    }

    public bool info_popup_on = false;
    public string info_popup_str = string.Empty;
    public string info_popup_title = string.Empty;

    public bool event_popup_on = false;
    public string event_popup_str = string.Empty;
    public string event_popup_title = string.Empty;
    public int event_id = 0;
    public bool event_item_on = false;
    public EVENT_ITEM_TYPE event_item_type = EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_NONE;
    public int event_item_cont = 0;

    public int Normal_Hint_Percent = 0;
    public int Normal_TimeAdd_Percent = 0;
    public int Normal_Revert_Percent = 0;
    public int Challenge_Hint_Percent = 0;
    public int Challenge_TimeAdd_Percent = 0;
    public int Challenge_Revert_Percent = 0;

    public int attendance_event_id = 0;
    public string attendance_event_reward = string.Empty;

    public int InPlay_Ad_Frequency = 3;
    public int InPlay_Ad_Frequency_Replay = 3;

    public int Star_Popup_Position = 0;
    public bool Star_Popup_On = false;
}
