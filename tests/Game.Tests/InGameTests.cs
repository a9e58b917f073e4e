/*
 * Plays stages from start to finish through scene commands such as tap, drop, wait, back, pause
 * and resume, reading labels and tiles to check moves, chained captures, results, rewards, items,
 * pausing, ads and sharing. Play sets up the same selection as the Lobby's start button and waits
 * for the InGame scene, and Drops places pieces with time for the captures to play out. The later
 * tests drive CoreManager and GenerateBackBoard directly on boards built by Load from strings:
 * Taken reads what one direction takes, and Place follows a whole chain the way GameMng does. Core
 * runs the three Init calls the tests need before any capture is looked up.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InGameTests : SceneTest
{
    /// <summary>Plays a stage as the Lobby's start button leaves the game: difficulty, chapter file and stage chosen.</summary>
    void Play(int difficult, int stage, Action before = null)
    {
        // Start comes first so that before changes the fresh save state, and it does so before the
        // selection and chapter data below are set.
        Start();
        before?.Invoke();
        Global.SelectDifficult = difficult;
        Global.selectChapter = 1;
        Global.selectStage = stage;
        // Loads the chapter table named by the difficulty, so the InGame scene reads the rounds of
        // that difficulty.
        JsonDataManager.Instance.LoadChapterData(JsonDataManager.Instance.difficultDic[difficult].difficult_fileName);
        Global.DifficultLoadStage(difficult.ToString());
        SceneManager.LoadScene("InGame");
        // Three seconds of simulated time let the scene finish starting up before the test acts.
        EngineLoop.RunSeconds(3f);
    }

    /// <summary>Drops the character on each tile in turn, letting the captures play out.</summary>
    static void Drops(params (int row, int col)[] tiles)
    {
        foreach (var (row, col) in tiles)
        {
            Do($"drop {row} {col}");
            // Five seconds after every drop let the chain of captures finish before the next piece
            // or assertion.
            Do("wait 5");
        }
    }

    /// <summary>
    /// Tiles are named board_row_col.
    /// </summary>
    static GenerateBackBoard Tile(int row, int col) => Get<GenerateBackBoard>($"board_{row}_{col}");

    /// <summary>
    /// Reads the time left from its label; int.Parse throws if the label is not a whole number.
    /// </summary>
    static int Time() => int.Parse(Text("normalTimeLabel"));

    [Fact]
    public void AStageStartedFromTheLobbyOpensOnItsFirstRoundWithTimeMovesTargetsAndTheGuides()
    {
        // Goes from the login through the lobby, the level list and stage 1 to the start popup,
        // the way a player does.
        StartAsGuest();
        foreach (string command in new[] { "tap startButton", "tap LevelGen(Clone)/listener", "wait 2", "tap Stage_1/listener",
            "tap startPopup/startEventListener", "wait 2" })
            Do(command);
        // The first stage of the first difficulty begins with the opening.
        Assert.True(Shown("openingMng"));
        Do("tap openingMng/startButton");
        Do("wait 3");

        Assert.Equal(MAP_DATA.ENEMY, At(1, 0));
        Assert.Equal(MAP_DATA.MINE, At(1, 1));
        Assert.Equal("4", Text("boardCountLabel"));
        Assert.Equal("0/2", Text("minBoardCountLabel"));
        Assert.Equal("0/1", Text("missionLabel"));
        int time = Time();
        Do("wait 2");
        // Two seconds of waiting take exactly 2 off the clock.
        Assert.Equal(time - 2, Time());
        // Early stages of the first difficulty point the finger at the CORRECT tile and show the first hint cell.
        Assert.True(Shown("dragBoard/Finger"));
        Assert.True(Tile(1, 2).guideSprite.enabled);
        Assert.True(Tile(1, 3).hintBackBoardSprite.enabled);
    }

    [Fact]
    public void AMovePlacesAPieceAndLinesOfThreeCaptureInChainsUnlessAFourthPieceBlocks()
    {
        Play(0, 3);
        Drops((3, 3));
        Assert.Equal(MAP_DATA.MINE, At(3, 3));
        // One move is spent from 4 and counts toward the minimum of 2 shown as 1/2.
        Assert.Equal("3", Text("boardCountLabel"));
        Assert.Equal("1/2", Text("minBoardCountLabel"));

        // (3,1)-(3,3) takes the target at (3,0), which then completes the column (1,0)-(3,0) and takes (0,0).
        Drops((3, 2));
        Assert.Equal(MAP_DATA.MINE, At(3, 0));
        Assert.Equal(MAP_DATA.MINE, At(0, 0));
        Assert.Equal("2/2", Text("missionLabel"));

        // A stone taken by a line is cleared; a fourth piece in the row takes nothing and the guide says why.
        Play(0, 4);
        Drops((2, 3));
        Assert.Equal(MAP_DATA.NONE, At(2, 0));
        // With no wait after the drop, the guide's over-match line can be read while it is shown;
        // the 2 seconds after that let the blocked line be seen to take nothing at (0,0).
        Do("drop 2 0");
        Assert.Equal("Special_Guide_Chat_" + (int)SPECIAL_GUIDECHAT.OVER_MATCH, Text("guideChat/chatLabel"));
        Do("wait 2");
        Assert.Equal(MAP_DATA.ENEMY, At(0, 0));
        Drops((3, 0));
        Assert.Equal(MAP_DATA.MINE, At(0, 0));
        Assert.Equal("1/1", Text("missionLabel"));
    }

    [Fact]
    public void ACaptureEffectIsSizedToTheBoardWithinItsScaledPanel()
    {
        Play(0, 3);
        // NGUI's root scales the UI down, and the effect panel with it.
        Transform panel = Get<GameMng>("GameMng").effectPanel.transform;
        // The panel is set to half scale, and the effect's localScale must still come out at 1.2,
        // so the effect is sized in the panel's own units.
        panel.localScale = Vector3.one * 0.5f;
        Drops((3, 3));
        Do("drop 3 2");
        // Waits in steps of 0.05 seconds, at most 40 times or 2 seconds, for the first effect to
        // appear.
        for (int i = 0; i < 40 && panel.childCount == 0; i++) Do("wait 0.05");
        // A 4x4 board: 0.8 times 6/4.
        Assert.Equal(1.2f, panel.GetChild(0).localScale.x, 3);
    }

    [Fact]
    public void WinningEveryRoundOfAStageShowsTheResultWithStarsScoreAndGoldAndSavesThem()
    {
        Play(0, 6);
        Drops((2, 1), (2, 2));
        Do("wait 2");
        Assert.Equal(MAP_DATA.ENEMY, At(0, 2));
        Drops((1, 2), (2, 2));
        Do("wait 2");
        Drops((1, 1));
        Do("drop 2 2");
        Do("wait 3");
        Assert.Equal("EXCELLENT!", Text("resultEffect/label"));

        Do("wait 10");
        Assert.True(Shown("resultPopup/bottomObj/nextListener"));
        Assert.All(Get<ResultPopupManager>("resultPopup").starControll, s => Assert.True(s.checkMark.enabled));
        // The seconds left in the three rounds, of 60, times min 2 moves of 2 used, times 200 for a 4x4 board;
        // gold: (3 targets + a quarter of the seconds left) * 3 stars.
        int left = int.Parse(Text("resultPopup/remainTimeLabel"));
        // For example, 90 seconds left gives a score of (int)(90 / 60 * 200) = 300 and gold of
        // (int)((3 + 22.5) * 3) = 76.
        Assert.Equal(((int)(left / 60f * 200)).ToString(), Text("resultPopup/scoreLabel"));
        int gold = (int)((3 + left * 0.25f) * 3);
        Assert.Equal(gold.ToString(), Text("resultPopup/getGoldLabel"));
        // Restart reloads the game, so gold and stars are read back from what the result saved.
        Restart();
        Assert.Equal(gold, Global.UserGold);
        Assert.Equal(3, Global.GetTotalStar());
    }

    [Fact]
    public void NextPlaysTheNextStageAndAfterTheLastPaysTheLevelClearAndUnlocksTheNextDifficulty()
    {
        // Stage 0 of difficulty 1 begins at level state 81; Next goes on to the second stage,
        // whose board holds a target under trash at (0,2).
        Play(1, 0, () => { Global.SaveCloudData.levelState = 81; Global.shareCount = 0; });
        Drops((2, 2), (2, 1), (2, 3));
        Do("wait 10");
        Do("tap resultPopup/bottomObj/nextListener");
        Do("wait 3");
        Assert.Equal(MAP_DATA.TARGET_TRASH, At(0, 2));

        Drops((1, 1), (3, 3), (2, 1), (0, 3));
        Do("wait 10");
        int gold = Global.UserGold;
        Do("tap resultPopup/bottomObj/nextListener");
        // Next after the last stage raises LevelClearState from 81 to 82.
        Assert.Equal(82, SecurityPlayerPrefs.GetInt("LevelClearState"));
        // Every star of the difficulty: the perfect clear gold.
        Assert.Equal("400", Text("goldRewardPopup/rewardLabel"));
        // Every star of the difficulty pays the perfect reward, the same 400 that
        // LevelClearRewardPaysOnce checks.
        Assert.Equal(gold + 400, Global.UserGold);
        Do("tap goldRewardPopup/centerConfirmListener");
        Do("tap CommonPopup/confirmListener");
        Do("wait 3");
        // The next difficulty is 2, whose board is 6 tiles wide.
        Assert.Equal(2, Global.SelectDifficult);
        Assert.Equal(6, Get<BackBoardManager>("backBoardManager").width);
    }

    [Fact]
    public void NowAndThenNextAsksForAReviewAndGoesOnWhenThePlayerComesBack()
    {
        // A ReviewCount of 25 makes this Next ask for a review before going on.
        Play(0, 1, () => Global.SaveCloudData.ReviewCount = 25);
        Drops((3, 1), (2, 1));
        Do("wait 8");
        Do("tap resultPopup/bottomObj/nextListener");
        Assert.Equal("GO", Text("CommonPopup/titleLabel_0"));
        Do("tap CommonPopup/confirmListener");
        Assert.StartsWith("market://", EngineLoop.LastOpenedURL);
        Do("pause");
        Do("resume");
        Do("wait 3");
        Assert.Equal(2, Global.selectStage);
        Assert.Equal(MAP_DATA.ENEMY, At(1, 2));
    }

    [Fact]
    public void TheResultsStoreRestartAndHomeButtons()
    {
        Play(0, 5);
        Drops((2, 2), (1, 2), (1, 3));
        Do("wait 8");
        Do("tap resultPopup/bottomObj/storeListener");
        Assert.True(Shown("StorePopup"));
        Do("tap StorePopup/closeEventListener");

        // Restart plays the same stage again with its full board and 5 moves.
        Do("tap resultPopup/bottomObj/reStartListener");
        Do("wait 3");
        Assert.False(Shown("resultPopup"));
        Assert.Equal(MAP_DATA.TARGET_TRASH, At(1, 0));
        Assert.Equal("5", Text("boardCountLabel"));

        // Home from the stage that opens the next difficulty records the unlock.
        Drops((2, 2), (1, 2), (1, 3));
        Do("wait 8");
        // Home from the result of stage 5 leaves level state 81, which unlocks the next
        // difficulty.
        Do("tap resultPopup/bottomObj/homeListener");
        Assert.Equal("Lobby", Scene);
        Assert.Equal(81, SecurityPlayerPrefs.GetInt("LevelClearState"));
    }

    [Fact]
    public void RunningOutOfMovesOrTimeEndsInTheGameOverAndItsItemSuggestion()
    {
        Play(0, 1);
        // Four moves with no capture use up every move without a win and end the game.
        Drops((0, 0), (0, 2), (0, 3), (1, 0));
        Assert.True(Shown("gameOverPopup"));
        Assert.Equal("item_hint", Get<UISprite>("itemGuide/itemSprite").spriteName);
        // Don't show this again.
        Do("tap itemGuide/checkBox");
        Do("tap itemGuide/confirmListener");

        Do("tap gameOverPopup/reStartListener");
        Do("wait 3");
        Assert.False(Shown("gameOverPopup"));
        Drops((0, 0), (0, 2), (0, 3), (1, 0));
        Assert.True(Shown("gameOverPopup"));
        Assert.False(Shown("itemGuide"));

        Do("tap gameOverPopup/reStartListener");
        // Sixty-four seconds with no move run the time out, and that game over suggests the
        // add-time item.
        Do("wait 64");
        Assert.True(Shown("gameOverPopup"));
        Assert.Equal("item_time_add", Get<UISprite>("itemGuide/itemSprite").spriteName);
        Do("tap itemGuide/cancleListener");
        Do("tap gameOverPopup/storeListener");
        Assert.True(Shown("StorePopup"));
        Do("tap StorePopup/closeEventListener");
        Do("tap gameOverPopup/homeListener");
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public void ItemsShowHintsAndAddTimeUntilNoneAreLeftAndTheCharactersSkillIsFree()
    {
        Play(1, 0, () =>
        {
            Global.AddItemCount(ITEM_KIND.HINT_ITEM, 1);
            Global.AddItemCount(ITEM_KIND.ADD_TIME, 1);
            Global.SaveData();
            Global.SelectCharacter(1002);
            Global.shareCount = 0;
        });
        // The character's hat and bag: 5 more seconds and one more move.
        Assert.Equal("6", Text("boardCountLabel"));
        Do("tap hintButton");
        Assert.True(Tile(2, 2).hintBackBoardSprite.enabled);
        Assert.Equal("0", Text("hintButton/count"));

        // With no hint left, the button opens the buy-item popup.
        Do("tap hintButton");
        Assert.Equal("BUY ITEM", Text("CommonPopup/titleLabel_0"));
        Do("tap CommonPopup/cancleListener");

        int time = Time();
        Do("tap addTimeButton");
        // The range allows the clock to have ticked one second between the two reads.
        Assert.InRange(Time(), time + 9, time + 10);
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.ADD_TIME));

        Assert.Equal("item_hint", Get<UISprite>("characterSkill/thumpSprite").spriteName);
        // The character's skill shows the next hint cell, (2,1), in place of (2,2), and can be
        // used only once.
        Do("tap characterSkill");
        Assert.False(Tile(2, 2).hintBackBoardSprite.enabled);
        Assert.True(Tile(2, 1).hintBackBoardSprite.enabled);
        Assert.False(Shown("characterSkill"));

        // After ten seconds of play the hint button pulses with its suggestion.
        Do("wait 8");
        Assert.True(Get<TweenScale>("hintButton").enabled);
        Assert.Equal("Special_Guide_Chat_" + (int)SPECIAL_GUIDECHAT.ITEM_HINT, Text("guideChat/chatLabel"));

        Drops((2, 2), (2, 1), (2, 3));
        Do("wait 10");
        // After Restart both counts are still 0, so the items used in play were saved as spent.
        Restart();
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.HINT_ITEM));
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.ADD_TIME));
    }

    [Fact]
    public void PauseFromItsButtonOrTheBackKeyStopsTheTimeAndLeadsToOptionsHelpHomeAndTitle()
    {
        Play(1, 0);
        Do("tap pauseEventListener");
        int time = Time();
        Do("wait 2");
        // While paused the clock does not move.
        Assert.Equal(time, Time());
        Do("tap pausePopup/reusumeListener");
        Do("wait 2");
        Assert.False(Shown("pausePopup"));
        Assert.True(Time() < time);

        Do("back");
        Assert.True(Shown("pausePopup"));
        Do("tap pausePopup/optionListener");
        Assert.True(Shown("OptionPopup"));
        Do("tap OptionPopup/eventListener");
        Do("tap pausePopup/helpListener");
        Assert.True(Shown("HelpPopup"));
        // The back key closes the help popup first and the pause popup the second time.
        Do("back");
        Assert.False(Shown("HelpPopup"));
        Do("back");
        Assert.False(Shown("pausePopup"));

        Do("tap pauseEventListener");
        Do("tap pausePopup/homeListener");
        Assert.Equal("Lobby", Scene);
        Play(1, 0);
        Do("tap pauseEventListener");
        Do("tap pausePopup/titleListener");
        Assert.Equal("Login", Scene);
    }

    [Fact]
    public void AFullStarGaugeRollsAnItemThatFliesToItsButton()
    {
        // Fourteen stars fill the 15-star gauge once this clear adds its stars, and the gauge
        // keeps what is over 15, shown as 2/15.
        Play(0, 1, () => Global.SaveCloudData.totalStar = 14);
        Drops((3, 1), (2, 1));
        Do("wait 8");
        Assert.True(Shown("rewardManager"));
        // The counts are copied before the reward so that the kind whose count becomes 1 tells
        // which item was rolled.
        int[] counts = (int[])Global.SaveCloudData.itemCount.Clone();
        Do("tap rewardManager/buttonOK");
        Do("wait 1");
        Assert.False(Shown("rewardManager"));
        // The index follows the item order hint, add time, board count, and picks the matching
        // button.
        int kind = Array.FindIndex(counts, n => n == 1);
        Assert.Equal("1", Text(new[] { "hintButton", "addTimeButton", "boardCountButton" }[kind] + "/count"));
        Assert.Equal("2/15", Text("resultPopup/starLabel"));
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void EveryThirdReplayEndsWithAnInterstitialUnlessNoAdsWasBought(bool noAds, bool shown)
    {
        Play(1, 0, () => Global.SaveCloudData.noAdPurchase = noAds);
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is caught to look for the ad line, and the old writer is put back in
        // finally even if an assertion fails.
        Console.SetOut(log);
        try
        {
            // Each game lets the time run out in 96 seconds and restarts; three restarts show no
            // ad, and the ad can only come with the fourth game over.
            for (int replay = 0; replay < 3; replay++)
            {
                Do("wait 96");
                Do("tap gameOverPopup/reStartListener");
                Do("wait 3");
            }
            Assert.DoesNotContain("Interstitial ad shown", log.ToString());
            Do("wait 96");
        }
        finally { Console.SetOut(console); }
        Assert.Equal(shown, log.ToString().Contains("Interstitial ad shown"));
        Assert.True(Shown("gameOverPopup"));
    }

    [Fact]
    public void SharingTheResultPaysTwoUndoItemsOnReturn()
    {
        Play(1, 0);
        Drops((2, 2), (2, 1), (2, 3));
        Do("wait 3");
        // Confirming the preview shares the result, and exactly one share is recorded.
        Do("tap PreviewGifPopup/confirmListener");
        Megacool.Instance.GetShares(shares => Assert.Single(shares));
        Do("wait 8");
        Assert.True(Shown("resultPopup"));
        int undo = Global.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT), shares = Global.shareCount;
        // Pause and resume stand for the return from the share: two undo items are paid and one
        // share is used from shareCount.
        Do("pause");
        Do("resume");
        Assert.Equal("x2", Text("rewardManager/itemLabel"));
        Assert.Equal(undo + 2, Global.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT));
        Assert.Equal(shares - 1, Global.shareCount);
    }

    /// <summary>Loads rows onto the scene's board, a character a tile as `show` prints them.</summary>
    static BackBoardManager Load(params string[] rows)
    {
        var m = Get<BackBoardManager>("backBoardManager");
        // The board takes its size from the rows, and every row must be as long as the first; Code
        // turns any unknown character into NONE.
        m.height = rows.Length;
        m.width = rows[0].Length;
        var map = new int[m.height, m.width];
        for (int r = 0; r < m.height; r++)
            for (int c = 0; c < m.width; c++) map[r, c] = (int)Code(rows[r][c]);
        m.LoadData(map, null);
        return m;
    }

    static MAP_DATA Code(char c) => c switch
    {
        'P' => MAP_DATA.MINE, 'E' => MAP_DATA.ENEMY, 'D' => MAP_DATA.DUMMY, 'R' => MAP_DATA.ROCK, 'S' => MAP_DATA.STONE,
        'T' => MAP_DATA.TRASH, 't' => MAP_DATA.TARGET_TRASH, 'p' => MAP_DATA.MINE_TRASH, _ => MAP_DATA.NONE,
    };

    static CoreManager Core()
    {
        var core = new CoreManager();
        // All three Init calls run before PropertyType is used.
        core.InitDirection();
        core.InitGainCell();
        core.InitVerification();
        return core;
    }

    /// <summary>What a piece put down in the middle of the board takes in one direction.</summary>
    static string[] Taken(CoreManager core, BackBoardManager m, DIRECTION_TYPE dir)
    {
        // Both lists are reset first so that what an earlier call found is not carried into this
        // one.
        core.ResetGainCellList();
        core.ClearTargetCheckList();
        // The piece is at (2,2), the middle of a 5x5 board, so the order of row and column does
        // not matter here.
        core.PropertyType(2, 2, PROPERTY_TYPE.MINE, dir, m.backBoard, m.width, m.height);
        return Array.ConvertAll(core.GetGainCellArray(), t => t.name);
    }

    [Fact]
    public void ALineOfThreeTakesWhatLiesPastItsEndsOrAroundTheMiddleOfADiagonalUnlessAFourthPieceBlocks()
    {
        Play(1, 0);
        CoreManager core = Core();
        int overMatch = 0;
        core.overMatch = () => overMatch++;

        // Across and down: the tiles just past each end that hold something; empty ones are not taken.
        BackBoardManager m = Load(".....", ".....", "EPPPD", ".....", ".....");
        Assert.Equal(new[] { "board_2_0", "board_2_4" }, Taken(core, m, DIRECTION_TYPE.HORIZONATAL));
        // Taken tiles wait in the queue to be looked at in turn (chains); the same line found again pays nothing.
        Assert.Equal(2, core.GetQueueCount());
        // Checking the same line again without a reset leaves two taken tiles: nothing is added
        // twice.
        core.PropertyType(2, 2, PROPERTY_TYPE.MINE, DIRECTION_TYPE.HORIZONATAL, m.backBoard, m.width, m.height);
        Assert.Equal(2, core.GetGainCellArray().Length);
        Assert.Equal(new[] { "board_0_2", "board_4_2" }, Taken(core, Load("..E..", "..P..", "..P..", "..P..", "..R.."), DIRECTION_TYPE.VERTICAL));
        // Empty tiles past both ends: nothing is taken.
        Assert.Empty(Taken(core, Load(".....", ".....", ".PPP.", ".....", "....."), DIRECTION_TYPE.HORIZONATAL));
        // Diagonals: the four tiles around the middle piece, not those past the ends.
        Assert.Equal(new[] { "board_1_2", "board_2_3", "board_3_2" }, Taken(core, Load("....E", "..EP.", "..PD.", ".PE..", "....."), DIRECTION_TYPE.DIAGONAL_1));
        Assert.Equal(new[] { "board_1_2", "board_2_1", "board_3_2" }, Taken(core, Load("E....", ".PE..", ".DP..", "..EP.", "....."), DIRECTION_TYPE.DIAGONAL_2));

        Assert.Equal(0, overMatch);
        // Four pieces in a row take nothing and call overMatch.
        Assert.Empty(Taken(core, Load(".....", ".....", "PPPPE", ".....", "....."), DIRECTION_TYPE.HORIZONATAL));
        Assert.True(overMatch > 0);
    }

    [Fact]
    public void ATakenTileTurnsIntoAPieceOrLosesOneCover()
    {
        Play(1, 0);
        GenerateBackBoard tile = Tile(0, 0);
        var steps = new (MAP_DATA from, MAP_DATA[] after)[]
        {
            (MAP_DATA.ENEMY, new[] { MAP_DATA.MINE }),
            (MAP_DATA.DUMMY, new[] { MAP_DATA.MINE }),
            (MAP_DATA.ROCK, new[] { MAP_DATA.STONE, MAP_DATA.NONE }),
            (MAP_DATA.TRASH, new[] { MAP_DATA.NONE }),
            (MAP_DATA.CRAW, new[] { MAP_DATA.NONE }),
            (MAP_DATA.TARGET_TRASH, new[] { MAP_DATA.ENEMY, MAP_DATA.MINE }),
            (MAP_DATA.MINE_TRASH, new[] { MAP_DATA.MINE }),
        };
        foreach (var (from, after) in steps)
        {
            // ResetBackBoard sets the starting kind, and each SetChange stands for one more
            // capture; a rock needs two to clear, and a target under trash becomes an enemy and
            // then a piece.
            tile.ResetBackBoard(from, null);
            foreach (MAP_DATA next in after)
            {
                tile.SetChange();
                // The starting kind is part of the tuple so that a failure names the step it
                // belongs to.
                Assert.Equal((from, next), (from, tile.CurrData));
            }
        }
        // A target under trash counts as taken only when its second capture turns it into a piece.
        tile.ResetBackBoard(MAP_DATA.TARGET_TRASH, null);
        Assert.False(tile.IsGetPeli());
        tile.SetChange();
        Assert.True(tile.IsGetPeli());
    }

    [Fact]
    public void StarsScoreAndGoldComeFromTheMovesUsedAgainstTheMinimumAndTheSecondsLeft()
    {
        Play(0, 1);
        ResultPopupManager popup = Get<GameMng>("GameMng").resultPopup;
        var data = new MapData { time = 60, minBoardcount = 2 };
        // 30 of 60 seconds left, 4 targets, 200 for the board: score = 30/60 * 2/used * 200,
        // gold = (4 + 30/4) * 2/used * stars.
        foreach (var (used, stars, score, gold) in new[] { (2, 3, 100, 34), (3, 2, 66, 15), (4, 1, 50, 5) })
        {
            // Each case saves under its own stage, so the best-of-record rule does not mix the
            // three.
            Global.selectStage = 10 + used;
            popup.ShowPopup(data, 30, 4, 200, used);
            STAGECLEAR clear = Global.GetClearStage(1, Global.selectStage);
            Assert.Equal((stars, score, gold), (clear.starCount, clear.score, clear.gold));
        }
        BackBoardManager m = Get<BackBoardManager>("backBoardManager");
        // Boards up to 5 wide score 200, 6 scores 400 and 8 scores 800.
        foreach (var (size, points) in new[] { (4, 200), (5, 200), (6, 400), (8, 800) })
        {
            m.width = m.height = size;
            Assert.Equal(points, m.GetDefaultScore());
        }
    }

    [Fact]
    public void UndoTakesBackTheLastMoveWithWhatItTookAndGivesTheMoveBack()
    {
        Play(1, 0, () => Global.AddItemCount(ITEM_KIND.ADD_BOARD_COUNT, 3));
        // With no move made yet, undo does nothing and the 3 items are kept.
        Do("tap boardCountButton");
        Assert.Equal("3", Text("boardCountButton/count"));

        Drops((2, 2), (2, 1));
        Assert.Equal(MAP_DATA.MINE, At(4, 1));
        Assert.Equal("3", Text("boardCountLabel"));
        Assert.Equal("1/2", Text("missionLabel"));
        // The first undo takes back the piece at (2,1) and the capture at (4,1), and gives back
        // both the move and the target.
        Do("tap boardCountButton");
        Assert.Equal((MAP_DATA.NONE, MAP_DATA.ENEMY), (At(2, 1), At(4, 1)));
        Assert.Equal("4", Text("boardCountLabel"));
        Assert.Equal("0/2", Text("missionLabel"));
        Do("tap boardCountButton");
        Assert.Equal((MAP_DATA.NONE, MAP_DATA.ROCK), (At(2, 2), At(2, 3)));
        Assert.Equal("5", Text("boardCountLabel"));
        // Two undos cost two items, 3 down to 1.
        Assert.Equal("1", Text("boardCountButton/count"));
    }

    /// <summary>Puts a piece down and resolves what it takes, and what those take in turn, as GameMng does.</summary>
    static void Place(BackBoardManager m, CoreManager core, int row, int col)
    {
        // GetBoard takes the column first.
        GenerateBackBoard cell = m.GetBoard(col, row);
        cell.SetBackBoard(BACK_BOARD_TYPE.MINE);
        while (cell != null)
        {
            // Every direction from HORIZONATAL to DIAGONAL_2 is checked; the loop relies on those
            // enum values following one another.
            for (DIRECTION_TYPE dir = DIRECTION_TYPE.HORIZONATAL; dir <= DIRECTION_TYPE.DIAGONAL_2; dir++)
            {
                core.PropertyType(cell.Width, cell.Height, PROPERTY_TYPE.MINE, dir, m.backBoard, m.width, m.height);
                // Taken tiles change at once, and the gain list is reset so the next direction
                // starts empty.
                foreach (GenerateBackBoard taken in core.GetGainCellArray()) taken.SetChange();
                core.ResetGainCellList();
            }
            // Tiles taken wait in CoreManager's queue and are checked in turn as new pieces, which
            // makes the chains; the loop ends when the queue is empty.
            cell = core.GetQueueCount() > 0 ? core.GetDequeueCell() : null;
        }
        // The target check list is cleared only after the whole chain is done.
        core.ClearTargetCheckList();
    }

    [Fact]
    public void ARoundOfRoundDataIsWonByPlacingPiecesThroughBackBoardManagerAndCoreManager()
    {
        Play(1, 0);
        BackBoardManager m = Get<BackBoardManager>("backBoardManager");
        // Round 22: trash over a piece that then completes a line, and a target under trash.
        m.LoadTutorialMapData(22, null);
        CoreManager core = Core();
        foreach (var (row, col) in new[] { (1, 1), (3, 3), (2, 1), (0, 3) })
        {
            // The round is not won before any of the four moves and is won after the last.
            Assert.False(m.GameClear());
            Place(m, core, row, col);
        }
        Assert.True(m.GameClear());
    }
}
