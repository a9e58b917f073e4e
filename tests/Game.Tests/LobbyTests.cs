/*
 * Drives the lobby scene with command strings and checks the built chapters, stage buttons, start
 * popup, shop and home button against Global state. Every test goes through Enter, which plays the
 * whole login path and then picks a difficulty, so the lobby is always reached the same way.
 * Enter's optional callback is the one point where earlier progress can be written before the
 * lobby reads it. Cleared writes those stage records, and Lit reads the check mark of a
 * StarControll, which serves both as a chapter marker and as a stage star.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests : SceneTest
{
    /// <summary>
    /// Logs in as a guest, takes the first day's 300 gold and chooses the first difficulty;
    /// <paramref name="before"/> runs while the difficulty list is open.
    /// </summary>
    void Enter(Action before = null)
    {
        Start();
        // The commands run in this order, and each tap names an object that the previous step
        // shows; the day1 claim is where the 300 gold seen in the lobby comes from.
        foreach (string c in new[] { "tap gdprPopup/confirmListener", "tap guestLoginButton", "tap CommonPopup/confirmListener", "wait 1",
            "tap CommonPopup/confirmListener", "tap day1/getButton", "tap dailyRewardPopup/cancelListener", "tap startButton" })
            Do(c);
        before?.Invoke();
        // The first listed LevelGen item is the first difficulty, and tapping it is what opens the
        // lobby.
        Do("tap LevelGen(Clone)/listener");
    }

    /// <summary>Records of earlier play: stage i of chapter 1 cleared with stars[i].</summary>
    static void Cleared(params int[] stars)
    {
        // Slot "0" is loaded, changed and saved back so the records reach the lobby; index i is
        // zero-based, so Cleared(3, 1) marks Stage_1 with three stars and Stage_2 with one.
        Global.DifficultLoadStage("0");
        for (int i = 0; i < stars.Length; i++) Global.SetClearStage(1, i, stars[i], 100, 10);
        Global.DifficultSaveStage("0");
    }

    static bool Lit(string star) => Get<StarControll>(star).checkMark.enabled;

    [Fact]
    public void EnteringShowsEachChapterAndOpensOnTheLastPlayed()
    {
        // Twenty three-star stages fill chapter 1, so chapter 2 becomes the last played: its
        // Stage_21 is unlocked and the stage strip sits at x -720.
        Enter(() => { Cleared(Enumerable.Repeat(3, 20).ToArray()); Global.SaveCloudData.totalPelicon = 7; });
        Assert.Equal(2, Find("stageParent/grid").transform.childCount);
        Assert.Single(Get<ChapterGenerate>("grid/Chapter_2").generate, g => g.gameObject.activeSelf);
        Assert.Equal("21", Get<UILabel>("Chapter_2/Stage_21/stageNumLabel").text);
        Assert.False(Get<UISprite>("Chapter_2/Stage_21/lockSprite").enabled);
        Assert.Equal(2, Find("chapterGrid").transform.childCount);
        Assert.Equal(2, Global.selectChapter);
        Assert.Equal(-720f, Find("stageParent").transform.localPosition.x);
        Assert.True(Lit("chapterGrid/Chapter_2"));
        Assert.False(Lit("chapterGrid/Chapter_1"));
        Assert.Equal("300", Get<UILabel>("topPanel/goldLabel").text);
        Assert.Equal("7", Get<UILabel>("topPanel/totalPelliconLabel").text);
    }

    [Fact]
    public void CenteringAChapterMovesTheBackgroundChapterAndMarker()
    {
        Enter();
        Do("center grid/Chapter_2");
        Assert.Equal(2, Global.selectChapter);
        Assert.Equal("BackGround/bg_2", Get<StageManager>("StageManager").backTexture.mainTexture.name);
        Assert.True(Lit("chapterGrid/Chapter_2"));
        Assert.False(Lit("chapterGrid/Chapter_1"));
    }

    [Fact]
    public void ClearedStagesShowStarsAndOnlyTheNextOneOpens()
    {
        Enter(() => Cleared(3, 1));
        Assert.Equal(3, Enumerable.Range(0, 3).Count(i => Lit("Stage_1/stars_" + i)));
        Assert.Equal(1, Enumerable.Range(0, 3).Count(i => Lit("Stage_2/stars_" + i)));
        // Stage_3 follows the last cleared stage and is open, while Stage_4 stays locked and
        // tapping it opens no start popup; selectStage 2 is the zero-based index of Stage_3.
        Assert.False(Get<UISprite>("Stage_3/lockSprite").enabled);
        Assert.True(Get<UISprite>("Stage_4/lockSprite").enabled);
        Do("tap Stage_4/listener");
        Assert.False(Shown("startPopup"));
        Do("tap Stage_3/listener");
        Assert.Equal("STAGE3", Get<UILabel>("startPopup/stageLabel_0").text);
        Assert.Equal(2, Global.selectStage);
    }

    [Fact]
    public void StartPopupSellsItemsGivesAdItemsEquipsAndStarts()
    {
        Enter(() => Global.BuyCharacter(1002));
        Do("tap Stage_1/listener");
        // Two buys spend the 300 gold, so the third tap is refused and the count stays at 2.
        for (int i = 0; i < 3; i++) Do("tap buyEventListener");
        Assert.Equal("2", Get<UILabel>("itemCountLabel_0").text);
        Assert.Equal(0, Global.UserGold);

        Do("tap ADD_TIME");
        Do("tap ADEventListener");
        // The second ad tap adds nothing more: the count stays at 1 and the ad button is disabled.
        Do("tap ADEventListener");
        Assert.Equal("1", Get<UILabel>("itemCountLabel_1").text);
        Assert.False(Get<UIButton>("ADEventListener").isEnabled);

        Do("tap startPopup/CHARACTER_KIND");
        // Character 1002 was bought in the callback, so with no gold left the buy button and its
        // confirm still equip it.
        Do("center character_1002");
        Do("tap characterBuyButton");
        Do("tap CommonPopup/confirmListener");
        Assert.Equal(1002, Global.GetCharacterKind);
        Assert.Equal("UI_BuyStart_Equipped", Get<UILabel>("buttonLabels_0").text);

        Do("tap startEventListener");
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Global.selectStage);
    }

    [Fact]
    public void ShopHidesTheTopBarAndTheBackKeyClosesItThenLeaves()
    {
        Enter();
        Do("tap shopEvent");
        Assert.True(Shown("StorePopup"));
        Assert.False(Shown("topPanel"));
        // The first back closes only the store and brings the top bar back; the second, with no
        // popup open, leaves for the Login scene.
        Do("back");
        Assert.False(Shown("StorePopup"));
        Assert.True(Shown("topPanel"));
        Do("back");
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HomeGoesBackToLogin()
    {
        Enter();
        Do("tap homeEvent");
        Assert.True(Shown("LoginControll"));
    }
}
