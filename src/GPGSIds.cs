/*
 * Holds string identifiers for achievements and leaderboards, one public const per entry: fifteen
 * achievements and seventeen leaderboards, listed in no grouped order. Achievement names encode a
 * board size and a difficulty (easy and hard for 4x4 through 8x8, crazy only for 7x7 and 8x8),
 * plus two challenge-mode ones and a total-count one. Leaderboard names join a mode to a size or
 * variant with a double underscore. Because these are const, the C# compiler copies each value
 * into every place that reads it, so changing one requires recompiling that code as well.
 */
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public static class GPGSIds
{
    /// <summary>
    /// Challenge mode has two achievements, this one and the conqueror one further down, separate
    /// from the per-size clear achievements.
    /// </summary>
    public const string achievement_challenger_of_challenge_mode = "YOUR_ACHIEVEMENT_CHALLENGER_OF_CHALLENGE_MODE_ID";
    public const string achievement_5x5_hard_level_clear = "YOUR_ACHIEVEMENT_5X5_HARD_LEVEL_CLEAR_ID";
    public const string achievement_7x7_crazy_level_clear = "YOUR_ACHIEVEMENT_7X7_CRAZY_LEVEL_CLEAR_ID";
    /// <summary>
    /// Easy and hard leaderboards each cover all five sizes from 4x4 to 8x8; challenge ones cover
    /// 4x4 to 6x6 plus mixed and random, and special ones only 7x7 and 8x8.
    /// </summary>
    public const string leaderboard_easy__7x7 = "YOUR_LEADERBOARD_EASY_7X7_ID";
    public const string leaderboard_hard__5x5 = "YOUR_LEADERBOARD_HARD_5X5_ID";
    public const string achievement_8x8_easy_level_clear = "YOUR_ACHIEVEMENT_8X8_EASY_LEVEL_CLEAR_ID";
    public const string leaderboard_challenge__mixed = "YOUR_LEADERBOARD_CHALLENGE_MIXED_ID";
    public const string achievement_total_pelicon8 = "YOUR_ACHIEVEMENT_TOTAL_PELICON8_ID";
    public const string leaderboard_challenge__6x6 = "YOUR_LEADERBOARD_CHALLENGE_6X6_ID";
    public const string achievement_6x6_hard_level_clear = "YOUR_ACHIEVEMENT_6X6_HARD_LEVEL_CLEAR_ID";
    public const string achievement_conqueror_of_challenge_mode = "YOUR_ACHIEVEMENT_CONQUEROR_OF_CHALLENGE_MODE_ID";
    public const string leaderboard_challenge__random = "YOUR_LEADERBOARD_CHALLENGE_RANDOM_ID";
    public const string leaderboard_easy__6x6 = "YOUR_LEADERBOARD_EASY_6X6_ID";
    public const string leaderboard_hard__4x4 = "YOUR_LEADERBOARD_HARD_4X4_ID";
    public const string achievement_7x7_hard_level_clear = "YOUR_ACHIEVEMENT_7X7_HARD_LEVEL_CLEAR_ID";
    public const string leaderboard_challenge__5x5 = "YOUR_LEADERBOARD_CHALLENGE_5X5_ID";
    public const string leaderboard_easy__5x5 = "YOUR_LEADERBOARD_EASY_5X5_ID";
    public const string leaderboard_challenge__4x4 = "YOUR_LEADERBOARD_CHALLENGE_4X4_ID";
    public const string achievement_4x4_easy_level_clear = "YOUR_ACHIEVEMENT_4X4_EASY_LEVEL_CLEAR_ID";
    public const string achievement_8x8_hard_level_clear = "YOUR_ACHIEVEMENT_8X8_HARD_LEVEL_CLEAR_ID";
    public const string leaderboard_easy__4x4 = "YOUR_LEADERBOARD_EASY_4X4_ID";
    public const string leaderboard_hard__8x8 = "YOUR_LEADERBOARD_HARD_8X8_ID";
    public const string achievement_5x5_easy_level_clear = "YOUR_ACHIEVEMENT_5X5_EASY_LEVEL_CLEAR_ID";
    public const string leaderboard_special__8x8 = "YOUR_LEADERBOARD_SPECIAL_8X8_ID";
    public const string achievement_8x8_crazy_level_clear = "YOUR_ACHIEVEMENT_8X8_CRAZY_LEVEL_CLEAR_ID";
    public const string achievement_7x7_easy_level_clear = "YOUR_ACHIEVEMENT_7X7_EASY_LEVEL_CLEAR_ID";
    public const string leaderboard_hard__7x7 = "YOUR_LEADERBOARD_HARD_7X7_ID";
    public const string leaderboard_special__7x7 = "YOUR_LEADERBOARD_SPECIAL_7X7_ID";
    public const string achievement_4x4_hard_level_clear = "YOUR_ACHIEVEMENT_4X4_HARD_LEVEL_CLEAR_ID";
    public const string leaderboard_easy__8x8 = "YOUR_LEADERBOARD_EASY_8X8_ID";
    public const string achievement_6x6_easy_level_clear = "YOUR_ACHIEVEMENT_6X6_EASY_LEVEL_CLEAR_ID";
    public const string leaderboard_hard__6x6 = "YOUR_LEADERBOARD_HARD_6X6_ID";
}
