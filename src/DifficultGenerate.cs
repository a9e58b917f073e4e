/*
 * Turns one difficulty record into a selectable level button: SetLevel works out from saved
 * progress whether the level is unlocked and fills in its name, star or round counter and unlocked
 * or locked look. OnClickLevel then does nothing for a locked level. For an unlocked one it loads
 * the chapter data, writes the chosen difficulty, random flag and mode into GlobalManager, and
 * loads a scene. Infinity levels may first show an explanation popup whose callback is StartGame.
 * SetLevel must run before any click, since the click handler reads the stored record.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class DifficultGenerate : MonoBehaviour
{
    public UISprite sprite;
    public UILabel[] labels;
    
    public UIEventListener listener;

    public UILabel starCountLabel;
    public UISprite starBackSprite;
    public UISprite starSprite;
    public UISprite roundSprite;
    public UILabel unlockInfoLabel;

    /// <summary>
    /// These read through currInfo, so they throw until SetLevel has stored a record.
    /// </summary>
    public int levelID { get { return currInfo.difficult_id; } }
    public int difficultLevel { get { return currInfo.difficult_level; } }
    public int clearNormal { get { return currInfo.difficult_clear_normal; } }
    public int clearPerfact { get { return currInfo.difficult_clear_perfact; } }

    DifficultDataInfo currInfo;

    /// <summary>
    /// Set only by SetLevel; a locked level keeps it false so OnClickLevel returns at once.
    /// </summary>
    bool isEnterLevel = false;

    ShowPopup showDelegate;

    /// <summary>
    /// Re-calling this re-applies the lock state, but the grey label colours set for a locked level
    /// are never reset to their unlocked values here.
    /// </summary>
    public void SetLevel(DifficultDataInfo info, ShowPopup popupDelegate = null)
    {
        listener.onClick = OnClickLevel;

        currInfo = info;

        GlobalManager.Instance.DifficultLoadStage(info.difficult_id.ToString());

        int clearStar = GlobalManager.Instance.GetClearStar(info.difficult_id);
        int maxStar = GlobalManager.Instance.MaxStar(info.difficult_fileName);

        for (int i = 0; i < labels.Length; i++)
        {
            // Every label gets the same localisation key, so each one shows the difficulty's name.
            labels[i].GetComponent<UILocalize>().key = currInfo.difficult_name;
        }

        // Any difficult_level other than EASY or NORMAL leaves clearRound at 0, which locks the
        // level unless the threshold below applies.
        int clearRound = 0;
        // levelState packs two digits: with levelState 23, EASY gets 3 (23 % 10) and NORMAL gets 2
        // (23 / 10).
        if (info.difficult_level == (int)DIFFICULT_LEVEL.EASY)
        {
            clearRound = (GlobalManager.Instance.SaveCloudData.levelState % 10);
        }
        else if (info.difficult_level == (int)DIFFICULT_LEVEL.NORMAL)
        {
            clearRound = (GlobalManager.Instance.SaveCloudData.levelState / 10);
        }

        // From 130 upward, 999 passes both the id comparison and the infinity clearRound == 0
        // test, so the level is unlocked.
        if (GlobalManager.Instance.SaveCloudData.levelState >= 130)
        {
            //추가된 난이도는 항상 열리게
            clearRound = 999;
        }

        // Ids below infinityLevelID are star levels. Any other id is an infinity level that shows
        // its best round instead of stars.
        if (currInfo.difficult_id < GlobalManager.Instance.infinityLevelID)
        {
            // With clearRound 3, ids 1 to 3 unlock and id 4 stays locked.
            if (clearRound >= info.difficult_id)
            {
                starSprite.gameObject.SetActive(true);
                unlockInfoLabel.gameObject.SetActive(false);
                isEnterLevel = true;
                sprite.spriteName = "level_btn_bg";
                starBackSprite.spriteName = "stage_board_item_blank";
            }
            else
            {
                // The hint key is built from the id, so id 4 reads "UNLOCKINFO_4".
                unlockInfoLabel.text = Localization.Get("UNLOCKINFO_" + info.difficult_id);
                starSprite.gameObject.SetActive(false);
                unlockInfoLabel.gameObject.SetActive(true);
                isEnterLevel = false;
                sprite.spriteName = "level_btn_bg_off";
                starBackSprite.spriteName = "Ingame_top_stage";
                // The locked styling indexes labels[0] and labels[1], so the prefab needs at least
                // two labels.
                labels[0].effectColor = Color.gray;
                labels[1].effectColor = Color.black;

                starCountLabel.effectColor = Color.gray;
            }
            // Shows cleared stars over the chapter total, for example "5 / 30".
            starCountLabel.text = string.Format("{0} / {1}", clearStar, maxStar);
            starSprite.enabled = true;
            roundSprite.enabled = false;
        }
        else
        {
            if (clearRound == 0)
            {
                unlockInfoLabel.text = Localization.Get("UNLOCKINFO_8");
                starSprite.gameObject.SetActive(false);
                unlockInfoLabel.gameObject.SetActive(true);
                isEnterLevel = false;
                sprite.spriteName = "level_btn_bg_off";
                starBackSprite.spriteName = "Ingame_top_stage";
                labels[0].effectColor = Color.gray;
                labels[1].effectColor = Color.black;

                starCountLabel.effectColor = Color.gray;
                roundSprite.enabled = false;
            }
            else
            {
                starSprite.gameObject.SetActive(true);
                unlockInfoLabel.gameObject.SetActive(false);
                isEnterLevel = true;
                sprite.spriteName = "level_btn_bg";
                starBackSprite.spriteName = "stage_board_item_blank";

                // Shows the stored best round over the maximum, for example "12R / 50R". The best
                // round is read under "INF_HIGH_ROUND_" plus the id.
                starCountLabel.text = string.Format("{0}R / {1}R", SecurityPlayerPrefs.GetInt("INF_HIGH_ROUND_" + info.difficult_id), GlobalManager.Instance.MaxRound(info.difficult_fileName));
                roundSprite.enabled = true;
            }
            starSprite.enabled = false;
        }
        showDelegate = popupDelegate;
    }

    void OnClickLevel(GameObject go)
    {
        // A locked button ignores clicks, so none of the global state below changes.
        if (!isEnterLevel) return;

        JsonDataManager.Instance.LoadChapterData(currInfo.difficult_fileName);
        GlobalManager.Instance.SelectDifficult = currInfo.difficult_id;

        var fileNameSplit = currInfo.difficult_fileName.Split('_');

        // Only the last underscore-separated part counts: "Chapter_Random" sets random mode and
        // "Random_Chapter" does not.
        if (fileNameSplit[fileNameSplit.Length - 1].Equals("Random"))
        {
            GlobalManager.Instance.IsRandom = true;
        }
        else
        {
            GlobalManager.Instance.IsRandom = false;
        }

        GlobalManager.Instance.DifficultLoadStage(GlobalManager.Instance.SelectDifficult.ToString());

        Event_Controller.Instance.DifficultyInfo(currInfo.difficult_id);

        LoadingPopup.Instance.EnablePopup(true);

        GlobalManager.Instance.SaveCloudData.isTutorial = true;
        // The flag is kept in PlayerPrefs as 1 or 0 through Convert.ToInt32.
        PlayerPrefs.SetInt("SaveTutorial", Convert.ToInt32(GlobalManager.Instance.SaveCloudData.isTutorial));

        if (currInfo.difficult_id < GlobalManager.Instance.infinityLevelID)
        {
            GlobalManager.Instance.IsInfinty = false;
            // Integer division, so 30 stars give 10 stages and 31 also give 10.
            GlobalManager.Instance.maxStage = GlobalManager.Instance.MaxStar(currInfo.difficult_fileName) / 3;

            if (!GlobalManager.Instance.SaveCloudData.isTutorial)
            {
                GlobalManager.Instance.getCurrSeceneName = "InGame";
                GlobalManager.Instance.selectStage = 0;
                GlobalManager.Instance.selectChapter = 1; 
                SceneManager.LoadScene("TestTutorial");
            }
            else
            {
                SceneManager.LoadScene("Lobby");
            }
        }
        else
        {
            GlobalManager.Instance.selectStage = 0;
            GlobalManager.Instance.selectChapter = 1;
            GlobalManager.Instance.IsInfinty = true;

            if (!GlobalManager.Instance.SaveCloudData.isTutorial)
            {
                GlobalManager.Instance.getCurrSeceneName = "InGame";
                SceneManager.LoadScene("TestTutorial");
            }
            else
            {
                // A missing key reads as "False", so the explanation shows until the
                // "INF_EXPLAIN_OFF" entry holds something else.
                if (PlayerPrefs.GetString("INF_EXPLAIN_OFF", "False").Equals("False"))
                {
                    // The loading overlay is hidden so the explanation stays visible. StartGame
                    // shows it again when the popup calls back.
                    LoadingPopup.Instance.EnablePopup(false);

                    CheckBoxPopup.Instance.ShowPopup("EXPLAIN", Localization.Get("POPUP_EXPLAIN_SUBTITLE_INFINITY"), Localization.Get("POPUP_EXPLAIN_CONTENT"), "INF_EXPLAIN_OFF", StartGame);
                }
                else
                {
                    StartGame();
                }
            }
        }
        
    }

    /// <summary>
    /// Used directly, or as the explanation popup's callback. It turns the loading overlay back on
    /// before loading the game scene.
    /// </summary>
    void StartGame()
    {
        LoadingPopup.Instance.EnablePopup(true);
        SceneManager.LoadScene("InGame");
    }
}
