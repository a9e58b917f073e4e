/*
 * Keeps the player's save and the session's choices in one singleton. SaveCloudData is the whole
 * save: LoadData or LoadFromCloud fill it and merge mirror keys kept apart in PlayerPrefs and
 * SecurityPlayerPrefs by taking the larger value or the set flag, and SaveData writes it back.
 * Clear records live in stageClear for one difficulty at a time: DifficultLoadStage parses them
 * from stageClearData, SetClearStage and AddTotalStar work on them, and DifficultSaveStage must
 * run before SaveData to store them. Character, reward and chapter lookups read JsonDataManager's
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's progress, items, characters and saves, and the choices of the current session.
/// The save is SaveCloudData as JSON in PlayerPrefs "SaveData", and in the cloud while signed in.
/// </summary>
public class GlobalManager : Singleton<GlobalManager>
{
    public TotalSaveData SaveCloudData = new TotalSaveData();

    public int SelectDifficult;
    public int selectChapter = 1;
    public int selectStage;
    public int maxStage;
    public bool IsInfinty;
    public bool IsRandom;
    public int ReplayCount;
    public int ChallengeMode_Stage;
    public string getCurrSeceneName = "Login";
    public DIFFICULT_LEVEL LastSelectLevel;
    /// <summary>
    /// Awake fills it with each MAP_DATA whose BalloonGuide_ key exists, mapped to its own int
    /// value.
    /// </summary>
    public Dictionary<MAP_DATA, int> guideBalloonDic = new Dictionary<MAP_DATA, int>();
    public int shareCount;
    public bool isClickShare;

    // Difficulties from this id on are endless levels; star levels lie below it.
    public readonly int infinityLevelID = 100;
    public readonly int infinityContinueGold = 200;
    /// <summary>
    /// A challenge run allows three continues; InfinityContinueCount is this limit minus
    /// continueUsed.
    /// </summary>
    public readonly int infinityContinueLimit = 3;
    public readonly float enableHintTime = 3f;
    public readonly float enableChatHintTime = 3f;
    public readonly float autoHintTime = 10f;

    /// <summary>
    /// Continues used in the current run; only IntinityCountClear sets it back to 0.
    /// </summary>
    int continueUsed;
    // Item counts of a challenge run: used while IsInfinty in the InGame scene, so the saved
    // counts stay untouched there and every other scene works on the saved ones.
    int[] runItemCount = new int[(int)ITEM_KIND.MAX];
    // Clear records of the difficulty last loaded, keyed "chapter,stage".
    Dictionary<string, STAGECLEAR> stageClear = new Dictionary<string, STAGECLEAR>();
    /// <summary>
    /// The id whose records stageClear holds, so GetClearStar can use memory for it and parse the
    /// save for any other.
    /// </summary>
    string loadedDifficult;

    protected override void Awake()
    {
        base.Awake();
        shareCount = PlayerPrefs.GetInt("NowShareCount", 3);
        Enum.TryParse(PlayerPrefs.GetString("LastSelectLevel", "EASY"), out LastSelectLevel);
        foreach (MAP_DATA data in Enum.GetValues(typeof(MAP_DATA)))
        {
            if (PlayerPrefs.HasKey("BalloonGuide_" + (int)data))
                guideBalloonDic[data] = (int)data;
        }
    }

    #region Save
    public void LoadData()
    {
        // An empty stored string counts as no save: a fresh TotalSaveData is made and its Awake
        // called.
        string json = PlayerPrefs.GetString("SaveData", string.Empty);
        if (json.Length > 0)
        {
            SaveCloudData = JsonUtility.FromJson<TotalSaveData>(json);
        }
        else
        {
            SaveCloudData = new TotalSaveData();
            SaveCloudData.Awake();
        }
        // Mirror keys are merged after the JSON: ReviewCount passes the save's own value as its
        // default, and the |= lines can only turn flags on, never off.
        SaveCloudData.ReviewCount = SecurityPlayerPrefs.GetInt("ReviewCount", SaveCloudData.ReviewCount);
        SaveCloudData.ReviewEnd |= SecurityPlayerPrefs.GetInt("ReviewEnd") == 1;
        SaveCloudData.isTutorial |= PlayerPrefs.GetInt("SaveTutorial", 0) == 1;
        // Math.Max keeps the larger event id, so -1, the default, never lowers the save's value.
        SaveCloudData.eventPopupId = Math.Max(SaveCloudData.eventPopupId, SecurityPlayerPrefs.GetInt("EVENT_ID", -1));
        CheckLevelState();
        DifficultLoadStage(SelectDifficult.ToString());
    }

    public void SaveData()
    {
        SaveCloudData.saveTime = DateTime.Now.ToString();
        string json = JsonUtility.ToJson(SaveCloudData);
        PlayerPrefs.SetString("SaveData", json);
        // PlayerPrefs always gets the JSON; the cloud copy is written only while the local user is
        // signed in.
        if (Social.localUser.authenticated)
        {
            CloudSave.Save(json);
        }
    }

    public void LoadFromCloud(ActionDelegate done)
    {
        string json = CloudSave.Load();
        // Null or empty cloud data leaves the local save as it was, and done still runs.
        if (!string.IsNullOrEmpty(json))
        {
            SaveCloudData = JsonUtility.FromJson<TotalSaveData>(json);
            PlayerPrefs.SetString("SaveData", json);
            SaveCloudData.eventPopupId = Math.Max(SaveCloudData.eventPopupId, SecurityPlayerPrefs.GetInt("EVENT_ID", -1));
            CheckLevelState();
            DifficultLoadStage(SelectDifficult.ToString());
        }
        if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// levelState only grows, so the larger of the save and the local mirror is the newer.
    /// </summary>
    public void CheckLevelState()
    {
        SaveCloudData.levelState = Math.Max(SaveCloudData.levelState, SecurityPlayerPrefs.GetInt("LevelClearState"));
    }

    public void SuccessTutorial()
    {
        SaveCloudData.isTutorial = true;
        // The separate SaveTutorial key lets LoadData's |= keep the flag even when the save JSON
        // lacks it.
        PlayerPrefs.SetInt("SaveTutorial", 1);
        SaveData();
    }
    #endregion

    #region Gold and items
    public int UserGold
    {
        get { return SaveCloudData.userGold; }
        set { SaveCloudData.userGold = value; }
    }

    public int TotalPelicon { get { return SaveCloudData.totalPelicon; } }

    public void AddTotalPelicon(int chapter, int stage, int count)
    {
        SaveCloudData.totalPelicon += count;
    }

    int[] ItemCounts
    {
        // The scene is checked on every call, so the same call works on run counts in InGame and
        // on saved counts elsewhere.
        get { return IsInfinty && SceneManager.GetActiveScene().name == "InGame" ? runItemCount : SaveCloudData.itemCount; }
    }

    public int GetItemCount(ITEM_KIND kind)
    {
        return ItemCounts[(int)kind];
    }

    public void AddItemCount(ITEM_KIND kind, int count)
    {
        ItemCounts[(int)kind] += count;
    }

    public void RemovetemCount(ITEM_KIND kind, int count)
    {
        // Floors at zero: 2 items less 5 leaves 0.
        ItemCounts[(int)kind] = Math.Max(0, ItemCounts[(int)kind] - count);
    }

    public void ClearItemCount()
    {
        // Replaces only the run counts with a zeroed array; the saved counts stay as they are.
        runItemCount = new int[(int)ITEM_KIND.MAX];
    }

    public void GetCharacterItemInfinity()
    {
        ITEM_KIND skill = GetCharacterSkill();
        if (skill != ITEM_KIND.NONE)
        {
            // Adds one of the worn character's skill item through ItemCounts, so during a
            // challenge run in InGame it lands in the run counts.
            AddItemCount(skill, 1);
        }
    }
    #endregion

    #region Stages and stars
    public STAGECLEAR GetClearStage(int chapter, int stage)
    {
        STAGECLEAR clear;
        // Keys are "chapter,stage", such as "2,15"; a stage with no record returns null.
        stageClear.TryGetValue(chapter + "," + stage, out clear);
        return clear;
    }

    public void SetClearStage(int chapter, int stage, int star, int score, int gold)
    {
        STAGECLEAR clear = GetClearStage(chapter, stage);
        if (clear == null)
        {
            clear = new STAGECLEAR { stageNum = stage };
            stageClear[chapter + "," + stage] = clear;
        }
        // Each value keeps the best: a record of 2 stars and 500 score cleared again with 3 stars
        // and 400 becomes 3 and 500.
        clear.starCount = Math.Max(clear.starCount, star);
        clear.score = Math.Max(clear.score, score);
        clear.gold = Math.Max(clear.gold, gold);
    }

    /// <summary>
    /// Counts only the stars gained over the stage's record, so call it before SetClearStage.
    /// </summary>
    public void AddTotalStar(int chapter, int stage, int star)
    {
        STAGECLEAR clear = GetClearStage(chapter, stage);
        // With a record of 1 star, a 3-star clear adds 2, and a later 1-star clear adds 0.
        SaveCloudData.totalStar += Math.Max(0, star - (clear == null ? 0 : clear.starCount));
    }

    public int GetTotalStar()
    {
        return SaveCloudData.totalStar;
    }

    public int GetTotalScore()
    {
        return stageClear.Values.Sum(c => c.score);
    }

    public int GetClearStar(int difficultId)
    {
        string id = difficultId.ToString();
        // The loaded id reads stageClear, including records not yet written back; any other id
        // parses its saved string.
        return (id == loadedDifficult ? stageClear : ParseStage(id)).Values.Sum(c => c.starCount);
    }

    public int MaxStar(string fileName)
    {
        ChapterData file = ReadChapterFile(fileName);
        // Three stars per element of each entry's chapter array: entries with 20 and 10 elements
        // give 90; a missing file gives 0.
        return file == null ? 0 : 3 * file.data.Sum(c => c.chapter.Length);
    }

    public int MaxRound(string fileName)
    {
        ChapterData file = ReadChapterFile(fileName);
        return file == null ? 0 : file.data.Sum(c => c.chapter.Sum(s => s.stage.Length));
    }

    /// <summary>
    /// 1-based chapter of the stage after the furthest one cleared.
    /// </summary>
    public int LastChapter()
    {
        // With the furthest record at stageNum 39, next is 40 and the chapter 40 / 20 + 1 = 3,
        // capped at chapterDic.Count; no records give chapter 1.
        int next = stageClear.Count == 0 ? 0 : stageClear.Values.Max(c => c.stageNum) + 1;
        return Math.Min(next / 20 + 1, JsonDataManager.Instance.chapterDic.Count);
    }

    /// <summary>
    /// Each difficulty's records are kept in stageClearData as "chapter,stage,stars,score,gold"
    /// entries joined by ';'.
    /// </summary>
    public void DifficultSaveStage(string difficultId)
    {
        // The key already holds "chapter,stage", so an entry reads like "2,5,3,1200,50"; the whole
        // string for this id is replaced.
        SaveCloudData.stageClearData[difficultId] = string.Join(";", stageClear.Select(p =>
            string.Format("{0},{1},{2},{3}", p.Key, p.Value.starCount, p.Value.score, p.Value.gold)));
    }

    public void DifficultLoadStage(string difficultId)
    {
        loadedDifficult = difficultId;
        stageClear = ParseStage(difficultId);
    }

    Dictionary<string, STAGECLEAR> ParseStage(string difficultId)
    {
        var table = new Dictionary<string, STAGECLEAR>();
        string data;
        if (SaveCloudData.stageClearData.TryGetValue(difficultId, out data))
        {
            // Empty pieces are dropped, so an empty string gives no records and a trailing ';'
            // does no harm; int.Parse throws on a malformed number.
            foreach (string entry in data.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int[] v = Array.ConvertAll(entry.Split(','), int.Parse);
                table[v[0] + "," + v[1]] = new STAGECLEAR { stageNum = v[1], starCount = v[2], score = v[3], gold = v[4] };
            }
        }
        return table;
    }

    ChapterData ReadChapterFile(string fileName)
    {
        // A missing asset, or one that is not a TextAsset, gives null rather than an exception.
        TextAsset asset = Resources.Load("JsonData/" + fileName) as TextAsset;
        return asset == null ? null : JsonMapper.ToObject<ChapterData>(asset.ToString());
    }

    /// <summary>
    /// Pays the selected difficulty's clear gold once per kind of clear: the gold, 0 when already
    /// paid, -100 when there is no data for it.
    /// </summary>
    public int SaveLevelClearReward(LEVELCLEARINFO info)
    {
        DifficultDataInfo data;
        // -100 covers both a difficulty missing from difficultDic and a clear kind other than
        // NORMAL and PERFACT.
        if (!JsonDataManager.Instance.difficultDic.TryGetValue(SelectDifficult, out data) ||
            (info != LEVELCLEARINFO.NORMAL && info != LEVELCLEARINFO.PERFACT))
            return -100;

        string key = SelectDifficult.ToString();
        LEVELREWARD reward;
        if (!SaveCloudData.levelClearRewardData.TryGetValue(key, out reward))
        {
            reward = new LEVELREWARD();
            SaveCloudData.levelClearRewardData[key] = reward;
        }
        // The clear flag is set every time but the gold is paid only once: the first NORMAL call
        // returns difficult_clear_normal, later ones 0; changes stay in memory until SaveData.
        if (info == LEVELCLEARINFO.NORMAL)
        {
            reward.normalClear = 1;
            if (reward.normalReward == 1) return 0;
            reward.normalReward = 1;
            return data.difficult_clear_normal;
        }
        reward.perfactClear = 1;
        if (reward.perfactReward == 1) return 0;
        reward.perfactReward = 1;
        return data.difficult_clear_perfact;
    }
    #endregion

    #region Characters
    // The first character of CharacterData is the starter, owned and worn from the start.
    int DefaultCharacter
    {
        get
        {
            var dic = JsonDataManager.Instance.characterDic;
            // The starter is whichever key the dictionary enumerates first; an empty table gives
            // 0.
            return dic.Count > 0 ? dic.Keys.First() : 0;
        }
    }

    /// <summary>
    /// The chosen character lives in PlayerPrefs, not in SaveCloudData, so it does not travel with
    /// the cloud save.
    /// </summary>
    public int GetCharacterKind { get { return PlayerPrefs.GetInt("SelectCharacter", DefaultCharacter); } }

    public void SelectCharacter(int kind)
    {
        PlayerPrefs.SetInt("SelectCharacter", kind);
    }

    public bool OnSelectCharaterEquip(int kind)
    {
        return kind == GetCharacterKind;
    }

    public bool CharacterOwnership(int kind)
    {
        // The kind must exist in characterDic; the starter counts as owned without being in
        // ownershipCharacterList.
        return JsonDataManager.Instance.characterDic.ContainsKey(kind) &&
            (kind == DefaultCharacter || SaveCloudData.ownershipCharacterList.Contains(kind));
    }

    public void BuyCharacter(int kind)
    {
        if (!SaveCloudData.ownershipCharacterList.Contains(kind))
            SaveCloudData.ownershipCharacterList.Add(kind);
    }

    // A character's gear gives its bonuses: a hat 5 more seconds, a back bag 1 more move, and the
    // side bag's colour its skill item.
    public int GetCharacterAbillity(ITEM_KIND kind)
    {
        CharacterDataInfo info;
        // A character missing from characterDic gives no bonus; any other item kind gives 0.
        if (!JsonDataManager.Instance.characterDic.TryGetValue(GetCharacterKind, out info)) return 0;
        if (kind == ITEM_KIND.ADD_TIME && Worn(info.character_hat)) return 5;
        if (kind == ITEM_KIND.ADD_BOARD_COUNT && Worn(info.character_bag2)) return 1;
        return 0;
    }

    public ITEM_KIND GetCharacterSkill()
    {
        CharacterDataInfo info;
        if (!JsonDataManager.Instance.characterDic.TryGetValue(GetCharacterKind, out info)) return ITEM_KIND.NONE;
        switch (info.character_bag1)
        {
            case "RED_SNAP_BAG": return ITEM_KIND.HINT_ITEM;
            case "GREEN_SNAP_BAG": return ITEM_KIND.ADD_TIME;
            case "BLUE_SNAP_BAG": return ITEM_KIND.ADD_BOARD_COUNT;
        }
        return ITEM_KIND.NONE;
    }

    static bool Worn(string part)
    {
        return !string.IsNullOrEmpty(part) && part != "NONE";
    }

    public void CheckNewCharacter()
    {
        UnlockPelicon();
    }

    /// <summary>
    /// Characters priced in total pelicon become owned once the total reaches their price.
    /// </summary>
    public void UnlockPelicon()
    {
        bool isNew = false;
        foreach (var pair in JsonDataManager.Instance.characterDic)
        {
            // A character is skipped unless priced in TOTAL_PELICON, within reach and not owned
            // yet: price 100 with a total of 120 unlocks it.
            if (pair.Value.character_price_type != "TOTAL_PELICON" || TotalPelicon < pair.Value.character_price ||
                CharacterOwnership(pair.Key))
                continue;

            BuyCharacter(pair.Key);
            isNew = true;
            // Each new character shows its own popup, and only when an UnlockStorePopup instance
            // exists.
            if (UnlockStorePopup.instance != null)
                UnlockStorePopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, UNLOCK_TYPE.PELI, pair.Key);
        }
        if (isNew)
        {
            SaveData();
        }
    }

    public bool UnlockCharacterNotice(int kind)
    {
        return PlayerPrefs.GetInt("UnlockNotice_" + kind, 0) == 1;
    }

    public void AddUnlock(int kind)
    {
        PlayerPrefs.SetInt("UnlockNotice_" + kind, 1);
    }
    #endregion

    #region Challenge continues and sharing
    /// <summary>
    /// After three UseContinue calls this reads 0 and IsContinue turns false.
    /// </summary>
    public int InfinityContinueCount { get { return infinityContinueLimit - continueUsed; } }

    public bool IsContinue()
    {
        return InfinityContinueCount > 0;
    }

    public void UseContinue()
    {
        continueUsed++;
    }

    public void IntinityCountClear()
    {
        continueUsed = 0;
    }

    public bool CheckShare()
    {
        return shareCount <= 0;
    }
    #endregion
}
