/*
 * Reports the player's progress to the platform's Social service and opens its leaderboard and
 * achievement screens. Leaderboard and achievement ids come from fixed tables, and GetId picks an
 * entry by the difficulty's rank among the sorted keys of JsonDataManager's difficultDic, split at
 * GlobalManager's infinityLevelID. Scores and achievements are sent only while the local user is
 * signed in, so SignIn has to succeed first. Reports made before that are dropped without a
 * message, and the outcome of each report is only logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sign-in, leaderboards and achievements through Social. A difficulty's ids are found by its
/// place among the star difficulties (ids below infinityLevelID) or among the endless ones.
/// </summary>
public class GooglePlayMng : Singleton<GooglePlayMng>
{
    /// <summary>
    /// Entry n belongs to the n-th smallest star difficulty key, so this order must follow the
    /// sorted keys. Star keys past the twelfth entry get no id.
    /// </summary>
    static readonly string[] starAchievements =
    {
        GPGSIds.achievement_4x4_easy_level_clear, GPGSIds.achievement_5x5_easy_level_clear, GPGSIds.achievement_6x6_easy_level_clear,
        GPGSIds.achievement_7x7_easy_level_clear, GPGSIds.achievement_8x8_easy_level_clear,
        GPGSIds.achievement_4x4_hard_level_clear, GPGSIds.achievement_5x5_hard_level_clear, GPGSIds.achievement_6x6_hard_level_clear,
        GPGSIds.achievement_7x7_hard_level_clear, GPGSIds.achievement_8x8_hard_level_clear,
        GPGSIds.achievement_7x7_crazy_level_clear, GPGSIds.achievement_8x8_crazy_level_clear
    };

    static readonly string[] starLeaderboards =
    {
        GPGSIds.leaderboard_easy__4x4, GPGSIds.leaderboard_easy__5x5, GPGSIds.leaderboard_easy__6x6,
        GPGSIds.leaderboard_easy__7x7, GPGSIds.leaderboard_easy__8x8,
        GPGSIds.leaderboard_hard__4x4, GPGSIds.leaderboard_hard__5x5, GPGSIds.leaderboard_hard__6x6,
        GPGSIds.leaderboard_hard__7x7, GPGSIds.leaderboard_hard__8x8,
        GPGSIds.leaderboard_special__7x7, GPGSIds.leaderboard_special__8x8
    };

    static readonly string[] endlessLeaderboards =
    {
        GPGSIds.leaderboard_challenge__4x4, GPGSIds.leaderboard_challenge__5x5, GPGSIds.leaderboard_challenge__6x6,
        GPGSIds.leaderboard_challenge__mixed, GPGSIds.leaderboard_challenge__random
    };

    public bool isAuthenticated
    {
        get { return Social.localUser.authenticated; }
    }

    /// <summary>
    /// done runs whatever the outcome. A successful sign-in turns on AutoLogin for the next start.
    /// </summary>
    public void SignIn(ActionDelegate done)
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                PlayerPrefs.SetInt("AutoLogin", 1);
            }
            Debug.Log("SignIn : " + success);
            if (done != null)
            {
                done();
            }
        });
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    public void UnlockAchievement(int difficult)
    {
        // The empty endless table makes every endless difficulty resolve to null, so only star
        // difficulties unlock achievements.
        string id = GetId(difficult, starAchievements, new string[0]);
        if (id != null && isAuthenticated)
        {
            Social.ReportProgress(id, 100.0, success => Debug.Log("UnlockAchievement " + id + " : " + success));
        }
    }

    public void ReportScore(long score, int difficult)
    {
        string id = GetId(difficult, starLeaderboards, endlessLeaderboards);
        if (id != null && isAuthenticated)
        {
            Social.ReportScore(score, id, success => Debug.Log("ReportScore " + id + " : " + success));
        }
    }

    string GetId(int difficult, string[] starIds, string[] endlessIds)
    {
        int infinityLevelID = Singleton<GlobalManager>.Instance.infinityLevelID;
        bool isStar = difficult < infinityLevelID;
        // Keeps only the keys on the same side of infinityLevelID as difficult, in ascending
        // order. With infinityLevelID 100 and keys 1, 2, 3, 100, 101, difficulty 101 gives the
        // list [100, 101] and index 1, which picks the second endless leaderboard.
        List<int> ids = Singleton<JsonDataManager>.Instance.difficultDic.Keys.Where(i => (i < infinityLevelID) == isStar).OrderBy(i => i).ToList();
        string[] table = isStar ? starIds : endlessIds;
        // A difficulty missing from difficultDic gives -1, and the method returns null.
        int index = ids.IndexOf(difficult);
        return (index >= 0 && index < table.Length) ? table[index] : null;
    }
}
