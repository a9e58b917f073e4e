/*
 * Reports gameplay and store actions to Firebase Analytics as named events. Every public method
 * builds its Parameter list from its arguments and hands it to Log, the one place that calls
 * FirebaseAnalytics.LogEvent, so the event and parameter names are the string literals written
 * here and renaming one changes what reports receive. No state is kept, so the methods can be
 * called in any order and any number of times.
 */
using System.Globalization;
using Firebase.Analytics;

/// <summary>
/// Analytics events, one method per event, each logged through Firebase Analytics under the
/// method's name with its parameters.
/// </summary>
public class Event_Controller : Singleton<Event_Controller>
{
    /// <summary>
    /// With no parameters the params array is empty, so the event goes out by name alone.
    /// </summary>
    void Log(string eventName, params Parameter[] parameters)
    {
        FirebaseAnalytics.LogEvent(eventName, parameters);
    }

    public void Init() { Log("Init"); }
    /// <summary>
    /// The nation is the two-letter code of the machine's current region, such as "US".
    /// </summary>
    public void SetNation() { Log("SetNation", new Parameter("nation", RegionInfo.CurrentRegion.TwoLetterISORegionName)); }
    public void LoginUser(string loginType) { Log("LoginUser", new Parameter("type", loginType)); }
    public void GDPR_Popup() { Log("GDPR_Popup"); }
    public void Tutorial(string step) { Log("Tutorial", new Parameter("step", step)); }
    public void DailyEvent(int day, int id) { Log("DailyEvent", new Parameter("day", day), new Parameter("id", id)); }
    public void DifficultyInfo(int difficult) { Log("DifficultyInfo", new Parameter("difficult", difficult)); }

    public void StartNormalMode() { Log("StartNormalMode"); }
    public void StartChallengeMode() { Log("StartChallengeMode"); }
    public void Option_Click() { Log("Option_Click"); }
    public void Shop_Click() { Log("Shop_Click"); }
    public void Ranking_Click() { Log("Ranking_Click"); }
    public void Share_Click() { Log("Share_Click"); }

    /// <summary>
    /// Item kinds and characters are sent as their int values, not names.
    /// </summary>
    public void Buy_Item(int itemKind, int gold) { Log("Buy_Item", new Parameter("item", itemKind), new Parameter("gold", gold)); }
    public void Buy_Char(int character, int price) { Log("Buy_Char", new Parameter("character", character), new Parameter("price", price)); }
    public void Equip_Char(int character) { Log("Equip_Char", new Parameter("character", character)); }
    public void Use_Item_Hint() { Log("Use_Item_Hint"); }
    public void Use_Item_TimeAdd() { Log("Use_Item_TimeAdd"); }
    public void Use_Item_Revert() { Log("Use_Item_Revert"); }
    public void Ads_Click_Reward_Normal() { Log("Ads_Click_Reward_Normal"); }
    public void Ads_Click_Replay_Challenge() { Log("Ads_Click_Replay_Challenge"); }
    public void Gold_Click_Replay_Challenge() { Log("Gold_Click_Replay_Challenge"); }
    /// <summary>
    /// The flag is sent as text: true gives "challenge", false "normal".
    /// </summary>
    public void Clcik_ReStartButton(bool isInfinity) { Log("Clcik_ReStartButton", new Parameter("mode", isInfinity ? "challenge" : "normal")); }

    /// <summary>
    /// Sends the same four values as StartNormalMode_Divide_By_Stage under its own event name; the
    /// two differ only in name.
    /// </summary>
    public void StartNormalMode_Stage(int stage, int chapter, int star, int difficult)
    {
        Log("StartNormalMode_Stage", new Parameter("stage", stage), new Parameter("chapter", chapter), new Parameter("star", star), new Parameter("difficult", difficult));
    }

    public void StartNormalMode_Divide_By_Stage(int stage, int chapter, int star, int difficult)
    {
        Log("StartNormalMode_Divide_By_Stage", new Parameter("stage", stage), new Parameter("chapter", chapter), new Parameter("star", star), new Parameter("difficult", difficult));
    }

    public void TimeOut_Normal(int stage, int star, int difficult)
    {
        Log("TimeOut_Normal", new Parameter("stage", stage), new Parameter("star", star), new Parameter("difficult", difficult));
    }

    /// <summary>
    /// Parameters here go stage, difficult, star, while TimeOut_Normal sends stage, star,
    /// difficult; names, not order, identify them in the event.
    /// </summary>
    public void Normal4X4_Stage_Clear_Check(int stage, int difficult, int star)
    {
        Log("Normal4X4_Stage_Clear_Check", new Parameter("stage", stage), new Parameter("difficult", difficult), new Parameter("star", star));
    }

    /// <summary>
    /// Both clear events carry only the difficulty, so normal and perfect clears are told apart by
    /// event name.
    /// </summary>
    public void Normal_LevelClear(int difficult) { Log("Normal_LevelClear", new Parameter("difficult", difficult)); }
    public void Normal_LevelClearPerfect(int difficult) { Log("Normal_LevelClearPerfect", new Parameter("difficult", difficult)); }
    public void Click_NextButton(int stage, int difficult) { Log("Click_NextButton", new Parameter("stage", stage), new Parameter("difficult", difficult)); }

    /// <summary>
    /// Challenge events carry no chapter or star, only stage and difficulty.
    /// </summary>
    public void StartChallengeMode_Stage(int stage, int difficult) { Log("StartChallengeMode_Stage", new Parameter("stage", stage), new Parameter("difficult", difficult)); }
    public void StartChallengeMode_Divide_By_Stage(int stage, int difficult) { Log("StartChallengeMode_Divide_By_Stage", new Parameter("stage", stage), new Parameter("difficult", difficult)); }
    public void TimeOut_Challenge(int stage, int difficult) { Log("TimeOut_Challenge", new Parameter("stage", stage), new Parameter("difficult", difficult)); }
    public void Challenge_LevelClear(int difficult) { Log("Challenge_LevelClear", new Parameter("difficult", difficult)); }
}
