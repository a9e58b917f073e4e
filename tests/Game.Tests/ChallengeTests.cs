/*
 * Plays the endless challenge mode end to end through SceneTest's helpers: it taps UI paths, drops
 * pieces on board cells, waits game seconds and reads labels, sprites and board cells. Enter and
 * Choose bring a guest from the title screen into a level, and Win plays one scripted round of
 * Challenge_4x4 from the Wins table, so a test calling Win(i) must be at round i of that level's
 * order. The tests check the starting items and round strip, scoring and the fifth-round item
 * roll, remote versus stored percentages, continues, the result popup's records and payouts, and
 * pausing. Several tests change global game state, such as gold, remote config or a round of the
 * loaded level, before or during a run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ChallengeTests : SceneTest
{
    /// <summary>The fewest moves that win each round of Challenge_4x4 (rounds 7, 8, 9, 3, 4, 82).</summary>
    static readonly (int row, int col)[][] Wins =
    {
        new[] { (2, 1), (2, 2) }, new[] { (1, 2), (2, 2) }, new[] { (1, 1), (2, 2) },
        new[] { (3, 3), (2, 2) }, new[] { (3, 3), (3, 2) }, new[] { (0, 3), (1, 1), (1, 3) },
    };

    /// <summary>
    /// Maps the item sprite shown by the reward popup to the button whose count label holds that
    /// item, so a test can name the button that should gain one.
    /// </summary>
    static readonly Dictionary<string, string> ButtonOf = new Dictionary<string, string>
    {
        ["item_hint"] = "hintButton", ["item_time_add"] = "addTimeButton", ["item_return"] = "boardCountButton",
    };

    /// <summary>
    /// Logs in as a guest with the first difficulty cleared, runs <paramref name="before"/> at the title
    /// screen and chooses endless level <paramref name="level"/> (1 Challenge_4x4, 2 Challenge_Random).
    /// </summary>
    void Enter(int level = 1, Action before = null)
    {
        StartAsGuest();
        Global.SaveCloudData.levelState = 81;
        // Runs before the level is chosen, so gold, items or percentages set here are in place
        // when the run starts.
        before?.Invoke();
        Choose(level);
    }

    static void Choose(int level)
    {
        Do("tap startInfinityButton");
        Do("tap LevelGen(Clone)/listener#" + level);
        Do("tap CheckBoxPopup/confirmListener");
        Do("wait 3");
    }

    /// <summary>Wins round <paramref name="i"/> of Challenge_4x4; returns the whole seconds left when the last piece went down.</summary>
    static int Win(int i)
    {
        (int row, int col)[] moves = Wins[i];
        for (int m = 0; m < moves.Length; m++)
        {
            // Each later drop comes five seconds after the one before, so a three-move round
            // spends at least ten seconds between its first and last drop.
            if (m > 0) Do("wait 5");
            Do($"drop {moves[m].row} {moves[m].col}");
        }
        // Read before the eight-second wait that lets the next board come in, so callers score
        // with the seconds left at the last drop: 57 left on a 60-second round gives (int)(57 /
        // 60f * 200) = 190.
        int left = Time();
        Do("wait 8");
        return left;
    }

    /// <summary>
    /// Parses the timer label as a whole number, so a label that is not an integer throws
    /// FormatException.
    /// </summary>
    static int Time() => int.Parse(Text("infTimeLabel"));

    /// <summary>
    /// The labels of the five round slots, round1 to round5, in order.
    /// </summary>
    static string[] Strip() => Enumerable.Range(1, 5).Select(i => Text("round" + i)).ToArray();

    static string Sign(int slot) => Get<UISprite>("sign" + slot).spriteName;

    [Fact]
    public void EnteringClearsTheItemsForTheRunGrantsTheCharactersItemAndShowsTheRoundStrip()
    {
        // Two saved time items and a saved game, plus character 1002, set up the check that the
        // run starts only with the character's items.
        Enter(1, () =>
        {
            Global.AddItemCount(ITEM_KIND.ADD_TIME, 2);
            Global.SaveData();
            Global.SelectCharacter(1002);
        });
        // The saved items stay out of the run; the character's bag gives a hint, its hat 5 seconds and its back bag a move.
        Assert.Equal(("1", true), (Text("hintButton/count"), Get<UIButton>("hintButton").isEnabled));
        Assert.Equal(("0", false), (Text("addTimeButton/count"), Get<UIButton>("addTimeButton").isEnabled));
        Assert.Equal(2, Global.SaveCloudData.itemCount[(int)ITEM_KIND.ADD_TIME]);
        Assert.Equal("5", Text("boardCountLabel"));
        // 60 seconds plus the hat's 5 give 65; the range allows for the seconds used up while the
        // scene loads.
        Assert.InRange(Time(), 62, 65);
        // The level's first round in the first of five slots, the fifth holding the reward box.
        Assert.Equal((MAP_DATA.MINE, MAP_DATA.ENEMY), (At(2, 0), At(2, 3)));
        // The fifth slot has no number, since it holds the reward box instead.
        Assert.Equal(new[] { "1", "2", "3", "4", "" }, Strip());
        Assert.Equal("reward_box", Get<UISprite>("round5/item").spriteName);
        Assert.Equal("infinity_play_round_sign_ing", Sign(1));
        // The arrow says that rounds follow past these five.
        Assert.True(Get<UISprite>("topUI/nextSprite").enabled);

        // "_Random" shuffles the level's rounds at each start; the board is the first of the new order.
        Do("tap pauseInfModeEventListener");
        Do("tap pausePopup/titleListener");
        Choose(2);
        var orders = new HashSet<string>();
        // Three starts of the same level, each restarted from the pause popup, so each gets a
        // fresh shuffle.
        for (int start = 0; start < 3; start++)
        {
            int[] order = JsonDataManager.Instance.chapterDic[1].chapter[0].stage;
            // Sorted, every order holds the same six rounds: the shuffle changes only their order.
            Assert.Equal(new[] { 7, 8, 9, 31, 41, 81 }, order.OrderBy(r => r));
            // The board built is the width of the round that comes first in this order.
            Assert.Equal(JsonDataManager.Instance.roundDic[order[0]].width, Get<BackBoardManager>("backBoardManager").width);
            orders.Add(string.Join(",", order));
            Do("tap pauseInfModeEventListener");
            Do("tap pausePopup/restartListener");
            Do("wait 3");
        }
        // At least two different orders among the three starts.
        Assert.True(orders.Count > 1);
    }

    [Fact]
    public void EachWonRoundAddsItsScoreAndEveryFifthRollsAnItemUntilTheLastClearsTheLevel()
    {
        Enter();
        // With the fewest moves a round scores its seconds left / its time * 200 (a 4x4 board).
        int score = (int)(Win(0) / 60f * 200);
        Assert.Equal(("infinity_play_round_sign_clear", "infinity_play_round_sign_ing"), (Sign(1), Sign(2)));
        // Rounds two to five are also 60-second rounds here, so each adds (int)(left / 60f * 200).
        for (int i = 1; i < 5; i++) score += (int)(Win(i) / 60f * 200);

        // Winning the fifth round opens the reward popup with its rolled item.
        Assert.True(Shown("rewardManager"));
        string button = ButtonOf[Get<UISprite>("rewardManager/itemSprite").spriteName];
        Do("tap rewardManager/buttonOK");
        Do("wait 3");
        // Only the rolled item's button shows 1; the other two stay at 0.
        Assert.All(ButtonOf.Values, b => Assert.Equal(b == button ? "1" : "0", Text(b + "/count")));
        Assert.True(Get<UIButton>(button).isEnabled);
        Assert.Equal(new[] { "6", "7", "8", "9", "" }, Strip());
        Assert.False(Get<UISprite>("topUI/nextSprite").enabled);
        Assert.Equal("infinity_play_round_sign_ing", Sign(1));
        // A rock at (1, 0) marks the sixth round's board.
        Assert.Equal(MAP_DATA.ROCK, At(1, 0));

        // The sixth round lasts 45 seconds: 40 seconds left would add (int)(40 / 45f * 200) = 177.
        score += (int)(Win(5) / 45f * 200);
        // Closes the popup that follows the last round, so the result popup can show.
        Do("tap PreviewGifPopup/cancleListener");
        Do("wait 8");
        Assert.Equal("CLEAR", Text("CommonPopup/titleLabel_0"));
        Assert.Equal("6", Text("infModResultPopup/currentStageLabel"));
        // The score is shown with thousands grouping, e.g. 1234 as "1,234".
        Assert.Equal(score.ToString("#,###"), Text("infModResultPopup/scoreLabel"));
    }

    [Theory]
    [InlineData(true, 100, 0, 0, "hintButton")]
    [InlineData(false, 0, 0, 100, "boardCountButton")]
    public void TheFifthRoundsItemIsCarvedFromTheTopOfAThousandWithTheRemoteElseTheStoredPercentages(bool remote, int hint, int time, int undo, string button)
    {
        Enter(1, () =>
        {
            RemoteConfig config = RemoteConfig.Instance;
            (config.Challenge_Hint_Percent, config.Challenge_TimeAdd_Percent, config.Challenge_Revert_Percent) = remote ? (hint, time, undo) : (0, 0, 0);
            // The remote case writes no stored keys, so the assertion below checks that the
            // fetched values were stored.
            if (remote) return;
            SecurityPlayerPrefs.SetInt("Challenge_Mode_Hint_Percent", hint);
            SecurityPlayerPrefs.SetInt("Challenge_Mode_TimeAdd_Percent", time);
            SecurityPlayerPrefs.SetInt("Challenge_Mode_Revert_Percent", undo);
        });
        // Fetched percentages are stored for the runs that find none.
        Assert.Equal(hint, SecurityPlayerPrefs.GetInt("Challenge_Mode_Hint_Percent", 40));
        for (int i = 0; i < 5; i++) Win(i);
        // With 100 on one item and 0 on the others, the roll always lands on that item.
        Assert.Equal(button, ButtonOf[Get<UISprite>("rewardManager/itemSprite").spriteName]);
        Do("tap rewardManager/buttonOK");
        Do("wait 3");
        Assert.Equal("1", Text(button + "/count"));
    }

    [Fact]
    public void AFifthRoundRollThatMissesEveryItemBandGoesOnToTheNextRound()
    {
        // Percentages that sum to 0 leave the whole roll under the last band.
        Enter(1, () =>
        {
            RemoteConfig config = RemoteConfig.Instance;
            (config.Challenge_Hint_Percent, config.Challenge_TimeAdd_Percent, config.Challenge_Revert_Percent) = (0, 0, 0);
            foreach (string kind in new[] { "Hint", "TimeAdd", "Revert" }) SecurityPlayerPrefs.SetInt($"Challenge_Mode_{kind}_Percent", 0);
        });
        for (int i = 0; i < 5; i++) Win(i);
        // No popup opens; the strip and board move straight on to round six.
        Assert.False(Shown("rewardManager"));
        Assert.Equal(new[] { "6", "7", "8", "9", "" }, Strip());
        Assert.Equal(MAP_DATA.ROCK, At(1, 0));
        int time = Time();
        Do("wait 2");
        // The timer keeps running with no tap, so the next round starts without waiting for the
        // player.
        Assert.True(Time() < time);
    }

    [Fact]
    public void ARoundWithMoreMovesThanTheFirstCountsTheMovesUsedFromItsOwn()
    {
        Enter();
        // The second round becomes round 5: 5 moves, 3 at least.
        JsonDataManager.Instance.chapterDic[1].chapter[0].stage[1] = 5;
        Win(0);
        // After the first win the move counter shows the new round's 5 moves.
        Assert.Equal("5", Text("boardCountLabel"));
        Do("drop 0 3");
        // One drop uses one of the 5 moves and one of the 3 the round needs.
        Assert.Equal(("4", "1/3"), (Text("boardCountLabel"), Text("minBoardCountLabel")));
    }

    [Fact]
    public void AGameOverWithContinuesLeftOffersAnAdOnceAndGoldWhileItLastsAndGoesOnRestored()
    {
        Enter(1, () => Global.UserGold = 100);
        Do("drop 0 0");
        // One drop takes the move count from 4 to 3, then 62 seconds run out the 60-second timer.
        Do("wait 62");
        Assert.True(Shown("continuePopup"));
        Assert.True(Get<UIButton>("continuePopup/ADListener").isEnabled);
        // 100 gold does not pay the 200 a continue costs.
        Do("tap continuePopup/GoldListener");
        Assert.Equal(100, Global.UserGold);
        Assert.True(Shown("continuePopup"));

        Do("tap continuePopup/ADListener");
        Assert.False(Shown("continuePopup"));
        // The continue restores the round as it started: 4 moves and the dropped piece gone.
        Assert.Equal(("4", MAP_DATA.NONE), (Text("boardCountLabel"), At(0, 0)));
        Assert.InRange(Time(), 58, 60);

        // 400 gold pays the next two continues at 200 each, leaving 200 and then 0.
        Global.UserGold = 400;
        Do("wait 62");
        // The ad continue was used once, so on the second game over it is disabled.
        Assert.False(Get<UIButton>("continuePopup/ADListener").isEnabled);
        Do("tap continuePopup/GoldListener");
        Assert.Equal(200, Global.UserGold);
        Assert.InRange(Time(), 58, 60);
        Do("wait 62");
        Do("tap continuePopup/GoldListener");
        Assert.Equal(0, Global.UserGold);

        // Three continues are all a run has: the next game over goes to the result.
        Do("wait 62");
        Assert.False(Shown("continuePopup"));
        Assert.True(Shown("infModResultPopup"));
        // After a restart the gold stays at 0, so the paid continues were saved.
        Restart();
        Assert.Equal(0, Global.UserGold);
    }

    [Fact]
    public void TheResultShowsRoundScoreAndGoldSavedAndLeadsToStoreShareRestartAndHome()
    {
        Enter();
        int left = Win(0);
        // The next round is lost by running out its time, and cancelling the continue leads to the
        // result.
        Do("wait 62");
        Do("tap continuePopup/CancelListener");
        Do("wait 5");
        // One round of 60 s won with its 2 moves, its one target: score left / 60 * 200, gold (1 + left / 4) * 3 stars.
        int gold = (int)((1 + left * 0.25f) * 3);
        Assert.Equal("1", Text("infModResultPopup/currentStageLabel"));
        Assert.Equal(((int)(left / 60f * 200)).ToString("#,###"), Text("infModResultPopup/scoreLabel"));
        Assert.Equal(gold.ToString("#,###"), Text("infModResultPopup/getGoldLabel"));
        // The total gold label uses no grouping, unlike the earned gold label above, so they
        // differ from 1,000 up.
        Assert.Equal(gold.ToString(), Text("infModResultPopup/goldLabel"));
        Assert.Equal("1", Text("infModResultPopup/highStageLabel"));
        // The first result of a level sets both a new best round and a new best score.
        Assert.True(Shown("infModResultPopup/newRound") && Shown("infModResultPopup/newScore"));

        Do("tap infModResultPopup/storeListener");
        Assert.True(Shown("StorePopup"));
        Do("tap StorePopup/closeEventListener");
        Do("tap infModResultPopup/shareListener");
        // The share tapped once above is the only one recorded.
        Megacool.Instance.GetShares(shares => Assert.Single(shares));

        // The second replay of a scene shows an ad before the next game over.
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            for (int replay = 1; replay <= 2; replay++)
            {
                Do("tap infModResultPopup/reStartListener");
                Do("wait 3");
                Assert.False(Shown("infModResultPopup"));
                // The replay starts the round afresh, with the enemy back at (2, 3).
                Assert.Equal(MAP_DATA.ENEMY, At(2, 3));
                Do("wait 62");
                // The first replay's game over shows no ad and the second one does.
                Assert.Equal(replay == 2, log.ToString().Contains("Unity ad shown: video"));
                Do("tap continuePopup/CancelListener");
                Do("wait 5");
            }
        }
        finally { Console.SetOut(console); }

        Do("tap infModResultPopup/homeListener");
        Assert.Equal("Login", Scene);
        Restart();
        // After a restart the player holds exactly the gold this test's result paid.
        Assert.Equal(gold, Global.UserGold);
    }

    [Fact]
    public void TheBestRoundAndScoreAreKeptPerLevelAndOnlyGoldOverTheBestRunsIsPaid()
    {
        Enter();
        // The popup is shown directly below with chosen results, with no rounds played.
        InfModResultManager popup = Get<GameMng>("GameMng").infModResultPopup;
        // Equalling a best is no record; a run is paid what its gold exceeds the level's best gold by.
        foreach (var (round, score, gold, best, marks, paid) in new[]
        {
            (3, 500, 50, ("3", "500"), (true, true), 50),
            (2, 600, 30, ("3", "600"), (false, true), 0),
            (3, 600, 80, ("3", "600"), (false, false), 30),
        })
        {
            int before = Global.UserGold;
            popup.ShowPopup(round, score, gold, 0, false);
            Do("wait 4");
            Assert.Equal(best, (Text("infModResultPopup/highStageLabel"), Text("infModResultPopup/highScoreLabel")));
            Assert.Equal(marks, (Shown("infModResultPopup/newRound"), Shown("infModResultPopup/newScore")));
            Assert.Equal(before + paid, Global.UserGold);
        }

        Do("tap infModResultPopup/homeListener");
        // Level 2 keeps its own bests, so its first result sets 1 and 100 without regard to level
        // 1's 3 and 600.
        Choose(2);
        Get<GameMng>("GameMng").infModResultPopup.ShowPopup(1, 100, 10, 0, false);
        Do("wait 4");
        Assert.Equal(("1", "100"), (Text("infModResultPopup/highStageLabel"), Text("infModResultPopup/highScoreLabel")));

        Restart();
        Do("tap startInfinityButton");
        // The level list shows each level's best round out of its six; the "#2" path picks the
        // second level's label.
        Assert.Equal("3R / 6R", Text("LevelGen(Clone)/starCountLabel"));
        Assert.Equal("1R / 6R", Text("LevelGen(Clone)/starCountLabel#2"));
    }

    [Fact]
    public void PauseFromItsButtonOrTheBackKeyStopsTheTimeAndOffersRestartAndTitle()
    {
        Enter();
        Do("tap pauseInfModeEventListener");
        // The pause popup in this mode offers restart but no home button.
        Assert.True(Shown("pausePopup/restartListener"));
        Assert.False(Shown("pausePopup/homeListener"));
        int time = Time();
        Do("wait 2");
        // While paused the timer does not move.
        Assert.Equal(time, Time());
        Do("tap pausePopup/reusumeListener");
        Do("wait 2");
        Assert.True(Time() < time);

        // The back key opens the pause popup and closes it again; pausing and resuming the app
        // opens it too.
        Do("back");
        Assert.True(Shown("pausePopup"));
        Do("back");
        Assert.False(Shown("pausePopup"));
        Do("pause");
        Do("resume");
        Assert.True(Shown("pausePopup"));
        Do("tap pausePopup/reusumeListener");

        Do("drop 0 0");
        Do("wait 3");
        Do("back");
        Do("tap pausePopup/restartListener");
        Assert.False(Shown("pausePopup"));
        // Restart gives back the round's 4 moves, clears the dropped piece and resets the timer to
        // the full 60 seconds.
        Assert.Equal(("4", MAP_DATA.NONE, 60), (Text("boardCountLabel"), At(0, 0), Time()));

        Do("back");
        // Leaving to the title from the pause popup loads the Login scene.
        Do("tap pausePopup/titleListener");
        Assert.Equal("Login", Scene);
    }
}
