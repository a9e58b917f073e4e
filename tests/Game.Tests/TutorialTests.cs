using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : SceneTest
{
    const string Top = "tap TOP/eventListener", Bottom = "tap BOTTOM/eventListener", Drop = "drop 2 2";

    /// <summary>Signs in as a guest and opens the tutorial from the title screen's Options.</summary>
    void OpenTutorial()
    {
        StartAsGuest();
        Steps("tap optionButton", "tap tutorailEvent", "wait 1");
    }

    static void Steps(params string[] commands)
    {
        foreach (string command in commands) Do(command);
    }

    static string Speech => Get<UILabel>("speachLabel").text;

    static string Mission => Get<UILabel>("missionLabel").text;

    [Fact]
    public void TheTutorialRunsItsFourRoundsByBubblesAndDropsAndReturnsToTheSceneItCameFromRecorded()
    {
        OpenTutorial();
        Assert.Equal("TestTutorial", Scene);
        Assert.Equal("TUTORIAL_STEP_1", Speech);

        // Round 10000: the row across the middle takes both ends.
        Steps(Bottom, Bottom);
        Assert.Equal("TUTORIAL_STEP_3", Speech);
        Steps(Drop, Bottom, "wait 4");
        Assert.Equal("TUTORIAL_STEP_6", Speech);
        Assert.Equal((MAP_DATA.MINE, MAP_DATA.MINE, "2/2"), (At(2, 0), At(2, 4), Mission));

        // Round 10001: the column takes above and below; round 10002: the cross takes all four.
        Steps(Bottom, Bottom, Drop, Bottom, "wait 4");
        Assert.Equal("TUTORIAL_STEP_11", Speech);
        Assert.Equal((MAP_DATA.MINE, MAP_DATA.MINE, "2/2"), (At(0, 2), At(4, 2), Mission));
        Steps(Bottom, Bottom, Drop, Bottom, "wait 6");
        Assert.Equal(("TUTORIAL_STEP_16", "4/4"), (Speech, Mission));

        // Round 10003: the drop takes (2,3), which then completes its column and takes (1,3).
        Steps(Bottom);
        Assert.Equal((MAP_DATA.ENEMY, MAP_DATA.ENEMY), (At(1, 3), At(2, 3)));
        Steps(Top, Drop, Top, "wait 4");
        Assert.Equal(("TUTORIAL_STEP_21", MAP_DATA.MINE, "1/2"), (Speech, At(2, 3), Mission));
        Steps(Bottom, "wait 6");
        Assert.Equal(("TUTORIAL_STEP_24", MAP_DATA.MINE, "2/2"), (Speech, At(1, 3), Mission));

        Assert.False(Global.SaveCloudData.isTutorial);
        Steps(Bottom, Bottom);
        Assert.Equal("Login", Scene);
        Assert.True(Global.SaveCloudData.isTutorial);
        Restart();
        Assert.True(Global.SaveCloudData.isTutorial);
    }

    [Fact]
    public void ACaptureEffectIsSizedToTheBoardWithinItsScaledPanel()
    {
        OpenTutorial();
        // NGUI's root scales the UI down, and the effect panel with it.
        Transform panel = Get<TutorialManager>("TutorialManager").effectPanel.transform;
        panel.localScale = Vector3.one * 0.5f;
        Steps(Bottom, Bottom, Drop, Bottom);
        for (int i = 0; i < 40 && panel.childCount == 0; i++) Do("wait 0.05");
        // A 5x5 board: 0.8 times 6/5.
        Assert.Equal(0.96f, panel.GetChild(0).localScale.x, 3);
    }

    [Fact]
    public void ADropOnAnyTileButTheGuidedOneLeavesTheUserStepWaiting()
    {
        OpenTutorial();
        Steps(Bottom, Bottom, "drop 0 0");
        Assert.Equal(("TUTORIAL_STEP_3", MAP_DATA.NONE), (Speech, At(0, 0)));
        Steps(Drop);
        Assert.Equal(("TUTORIAL_STEP_4", MAP_DATA.MINE), (Speech, At(2, 2)));
    }
}
