/*
 * Fetches Firebase Remote Config values and copies them into the RemoteConfig singleton.
 * GetRmoteconfigInfo enables developer mode, starts a fetch with zero cache age and continues on
 * the caller's synchronization context. The continuation logs the outcome, activates the fetched
 * values and calls RefrectProperties. RefrectProperties reads each key, converts numbers to int or
 * to an enum, then invokes the message and event popup callbacks when set. Those callbacks run
 * only if they are registered through the two setters before the fetch completes.
 */
using Firebase.RemoteConfig;
using System.Threading.Tasks;
using UnityEngine;

public class FRC_Controller : Singleton<FRC_Controller>
{
    /// <summary>
    /// Optional callbacks run after every RefrectProperties pass; each setter replaces the previous
    /// value and nothing clears them.
    /// </summary>
    private Remoteconfig_Popup Msg_Popup;
    private Remoteconfig_Popup Event_Popup;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void GetRmoteconfigInfo()
    {
        ConfigSettings _con= FirebaseRemoteConfig.Settings;
        // Developer mode together with a zero TimeSpan asks for fresh values on every call instead
        // of serving a cached fetch.
        _con.IsDeveloperMode = true;
        FirebaseRemoteConfig.Settings = _con;
        Task fetchTask = 
        FirebaseRemoteConfig.FetchAsync(new System.TimeSpan(0));
        // FromCurrentSynchronizationContext schedules the continuation on the calling context, so
        // when this is called from Unity's main thread the Unity and singleton calls inside stay
        // on it.
        fetchTask.ContinueWith((task)=>
        {
            if (task.IsCanceled || task.IsFaulted)
            {
                // Handle exceptions if something goes wrong with the fetch task
                Debug.LogError("failed");
            }
            else
            {
                Debug.Log("succeeded");
            }

            // 가정 Activat
            FirebaseRemoteConfig.ActivateFetched();

            // Reached after a failure too, so a failed fetch still copies whatever values are
            // active at that point.
            RefrectProperties();
        }, TaskScheduler.FromCurrentSynchronizationContext());

    }

    public void SetMsg_popup_delegate(Remoteconfig_Popup _delegate)
    {
        this.Msg_Popup = _delegate;
    }

    public void SetEvent_popup_delegate(Remoteconfig_Popup _delegate)
    {
        this.Event_Popup = _delegate;
    }

    void RefrectProperties()
    {
        // remote config의 데이터를 반영

        Singleton<RemoteConfig>.Instance.info_popup_on = FirebaseRemoteConfig.GetValue("info_popup_on", null).BooleanValue;
        Singleton<RemoteConfig>.Instance.info_popup_str= FirebaseRemoteConfig.GetValue("info_popup_str", null).StringValue;
        Singleton<RemoteConfig>.Instance.info_popup_title= FirebaseRemoteConfig.GetValue("info_popup_title", null).StringValue;

        Singleton<RemoteConfig>.Instance.event_popup_on= FirebaseRemoteConfig.GetValue("event_popup_on", null).BooleanValue;
        Singleton<RemoteConfig>.Instance.event_popup_str= FirebaseRemoteConfig.GetValue("event_popup_str", null).StringValue;
        Singleton<RemoteConfig>.Instance.event_popup_title= FirebaseRemoteConfig.GetValue("event_popup_title", null).StringValue;
        // LongValue is a long; the cast keeps only its low 32 bits when the value lies outside the
        // int range.
        Singleton<RemoteConfig>.Instance.event_id = (int)FirebaseRemoteConfig.GetValue("event_id", null).LongValue;
        Singleton<RemoteConfig>.Instance.event_item_on = FirebaseRemoteConfig.GetValue("event_item_on", null).BooleanValue;
        // The event_item number is cast straight to the enum, so a number with no matching member
        // still passes through.
        Singleton<RemoteConfig>.Instance.event_item_type = (RemoteConfig.EVENT_ITEM_TYPE)(int)FirebaseRemoteConfig.GetValue("event_item", null).LongValue;
        Singleton<RemoteConfig>.Instance.event_item_cont = (int)FirebaseRemoteConfig.GetValue("event_item_count", null).LongValue;

        // (2023.07.26)
        string day_4x4 = FirebaseRemoteConfig.GetValue("daily_round_4x4", null).StringValue;
        string day_5x5 = FirebaseRemoteConfig.GetValue("daily_round_5x5", null).StringValue;
        string day_6x6 = FirebaseRemoteConfig.GetValue("daily_round_6x6", null).StringValue;
        string day_7x7 = FirebaseRemoteConfig.GetValue("daily_round_7x7", null).StringValue;
        string day_8x8 = FirebaseRemoteConfig.GetValue("daily_round_8x8", null).StringValue;

        // (2023.08.14)
        Singleton<RemoteConfig>.Instance.Normal_Hint_Percent = (int)FirebaseRemoteConfig.GetValue("Normal_Mode_Hint_Percent", null).DoubleValue;
        // The cast truncates DoubleValue toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
        Singleton<RemoteConfig>.Instance.Normal_TimeAdd_Percent = (int)FirebaseRemoteConfig.GetValue("Normal_Mode_TimeAdd_Percent", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.Normal_Revert_Percent = (int)FirebaseRemoteConfig.GetValue("Normal_Mode_Revert_Percent", null).DoubleValue;

        Singleton<RemoteConfig>.Instance.Challenge_Hint_Percent = (int)FirebaseRemoteConfig.GetValue("Challenge_Mode_Hint_Percent", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.Challenge_TimeAdd_Percent = (int)FirebaseRemoteConfig.GetValue("Challenge_Mode_TimeAdd_Percent", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.Challenge_Revert_Percent = (int)FirebaseRemoteConfig.GetValue("Challenge_Mode_Revert_Percent", null).DoubleValue;

        Singleton<RemoteConfig>.Instance.attendance_event_id = (int)FirebaseRemoteConfig.GetValue("attendance_event_id", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.attendance_event_reward = FirebaseRemoteConfig.GetValue("attendance_event_reward", null).StringValue;
        Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency = (int)FirebaseRemoteConfig.GetValue("InPlay_Ad_Frequency", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency_Replay = (int)FirebaseRemoteConfig.GetValue("InPlay_Ad_Frequency_Replay", null).DoubleValue;

        //(2023.08.29)
        Singleton<RemoteConfig>.Instance.Star_Popup_Position = (int)FirebaseRemoteConfig.GetValue("Star_Popup_Position", null).DoubleValue;
        Singleton<RemoteConfig>.Instance.Star_Popup_On = FirebaseRemoteConfig.GetValue("Star_Popup_On", null).BooleanValue;


        // The popups run only after every value is copied, so they read this fetch's data.
        if (Msg_Popup != null)
        {
            Msg_Popup();
        }

        if (Event_Popup != null)
        {
            Event_Popup();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onNewToken()
    {

    }
}
