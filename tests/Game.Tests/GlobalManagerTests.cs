/*
 * Checks that Global keeps and restores player progress: stage records per difficulty, star
 * totals, one-time level-clear rewards, item counts, challenge continues and the saved JSON, with
 * the tables JsonDataManager loads. The constructor resets the engine loop, points
 * persistentDataPath at the test's save folder, loads the JSON tables and then calls
 * Global.LoadData, so every test starts from freshly loaded data. SaveLoadedAgainGivesTheSameState
 * repeats the same four steps in the same order to stand for a restart of the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GlobalManagerTests : SceneTest
{
    public GlobalManagerTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder;
        JsonDataManager.Instance.OnLoadJsonData();
        Global.LoadData();
    }

    [Fact]
    public void JsonDataManagerLoadsEveryTable()
    {
        JsonDataManager tables = JsonDataManager.Instance;
        // The expected counts and keys are those of the JSON tables in the test data; a change to
        // those tables has to be made here too.
        Assert.Equal(2, tables.chapterDic.Count);
        Assert.Equal(20, tables.chapterDic[1].chapter.Length);
        Assert.Equal(25, tables.roundDic[10000].mapTile.Count);
        Assert.Equal(new[] { 0, 1, 2, 4, 5, 8, 20, 100, 101 }, tables.difficultDic.Keys);
        Assert.Equal(3, tables.itemDic.Count);
        Assert.True(tables.characterDic.ContainsKey(1291));
        Assert.Equal("com.example.puzzlegame.no_ads", tables.storeDic[6].item_product_id);
    }

    [Fact]
    public void StageRecordsKeepTheBestAndCountOnlyStarGains()
    {
        // Stars go in as 2, then 1, then 3, and each field keeps its own best: stars 3, score 900
        // from the second clear, gold 30 from the first.
        Global.DifficultLoadStage("0");
        Assert.Null(Global.GetClearStage(1, 0));
        // AddTotalStar is called before SetClearStage with the new star count and adds only the
        // gain over the stored record: 2, then nothing for 1, then 1 more for 3, so 3 in all.
        Global.AddTotalStar(1, 0, 2);
        Global.SetClearStage(1, 0, 2, 500, 30);
        Global.AddTotalStar(1, 0, 1);
        Global.SetClearStage(1, 0, 1, 900, 10);
        Global.AddTotalStar(1, 0, 3);
        Global.SetClearStage(1, 0, 3, 100, 20);

        STAGECLEAR clear = Global.GetClearStage(1, 0);
        Assert.Equal((3, 900, 30), (clear.starCount, clear.score, clear.gold));
        Assert.Equal(3, Global.GetTotalStar());

        // Saving difficulty "0" and loading "1" gives an empty record for the same stage, while
        // GetClearStar(0) still reads the 3 stars saved under difficulty 0.
        Global.DifficultSaveStage("0");
        Global.DifficultLoadStage("1");
        Assert.Null(Global.GetClearStage(1, 0));
        Assert.Equal(3, Global.GetClearStar(0));
    }

    [Fact]
    public void LevelClearRewardPaysOnce()
    {
        Global.SelectDifficult = 1;
        // On difficulty 1 the normal reward pays 150 once and then 0, and the perfect reward is
        // paid separately, 400 even after the normal one.
        Assert.Equal(150, Global.SaveLevelClearReward(LEVELCLEARINFO.NORMAL));
        Assert.Equal(0, Global.SaveLevelClearReward(LEVELCLEARINFO.NORMAL));
        Assert.Equal(400, Global.SaveLevelClearReward(LEVELCLEARINFO.PERFACT));
        Global.SelectDifficult = 3;
        // The -100 for difficulty 3 pins the value SaveLevelClearReward returns there.
        Assert.Equal(-100, Global.SaveLevelClearReward(LEVELCLEARINFO.NORMAL));
    }

    [Fact]
    public void ChallengeItemCountsLeaveTheSavedOnes()
    {
        // Four hints are saved before a challenge run starts in the InGame scene.
        Global.AddItemCount(ITEM_KIND.HINT_ITEM, 4);
        Global.IsInfinty = true;
        SceneManager.LoadScene("InGame");
        EngineLoop.Frame();
        // The challenge clears and refills the in-play counts, yet the saved itemCount stays 4, 0,
        // 0, in the order hint, add time, board count.
        Global.ClearItemCount();
        Global.GetCharacterItemInfinity();
        Global.AddItemCount(ITEM_KIND.ADD_TIME, 2);
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.HINT_ITEM));
        Assert.Equal(new[] { 4, 0, 0 }, Global.SaveCloudData.itemCount);
    }

    [Fact]
    public void ContinuesRunOut()
    {
        Global.IntinityCountClear();
        // IsContinue holds exactly infinityContinueLimit times, and IntinityCountClear makes it
        // true again.
        for (int i = 0; i < Global.infinityContinueLimit; i++)
        {
            Assert.True(Global.IsContinue());
            Global.UseContinue();
        }
        Assert.False(Global.IsContinue());
        Global.IntinityCountClear();
        Assert.True(Global.IsContinue());
    }

    [Fact]
    public void SaveLoadedAgainGivesTheSameState()
    {
        Global.UserGold = 1234;
        Global.AddItemCount(ITEM_KIND.ADD_BOARD_COUNT, 5);
        Global.BuyCharacter(1002);
        Global.DifficultLoadStage("0");
        Global.SetClearStage(1, 4, 2, 700, 40);
        Global.DifficultSaveStage("0");
        Global.SelectDifficult = 1;
        Global.SaveLevelClearReward(LEVELCLEARINFO.NORMAL);
        Global.SaveCloudData.ChallengHighScoreData[100] = 5000;
        Global.SaveData();

        // Same reload sequence as the constructor, so every value below must have made it through
        // SaveData and back.
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder;
        JsonDataManager.Instance.OnLoadJsonData();
        Global.LoadData();
        Assert.Equal(1234, Global.UserGold);
        Assert.Equal(5, Global.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT));
        Assert.True(Global.CharacterOwnership(1002));
        Global.DifficultLoadStage("0");
        Assert.Equal(700, Global.GetClearStage(1, 4).score);
        // levelClearRewardData is keyed by the difficulty as a string; normalReward 1 marks the
        // normal reward of difficulty 1 as paid.
        Assert.Equal(1, Global.SaveCloudData.levelClearRewardData["1"].normalReward);
        Assert.Equal(5000, Global.SaveCloudData.ChallengHighScoreData[100]);
    }

    [Fact]
    public void ASaveWithoutTheRecordStringsLoadsWithEmptyRecords()
    {
        // A save that holds only userGold still loads, and the reward records come back empty
        // rather than null.
        PlayerPrefs.SetString("SaveData", "{\"userGold\":50}");
        Global.LoadData();
        Assert.Equal(50, Global.UserGold);
        Assert.Empty(Global.SaveCloudData.levelClearRewardData);
    }

    [Fact]
    public void PeliconPricedCharactersUnlockWhenTheTotalIsReached()
    {
        // Pelicon totals add up across stages: 9 on stage 0 is not enough for character 1003, and
        // 1 more on stage 1 makes 10, which unlocks it.
        Global.AddTotalPelicon(1, 0, 9);
        Global.CheckNewCharacter();
        Assert.False(Global.CharacterOwnership(1003));
        Global.AddTotalPelicon(1, 1, 1);
        Global.CheckNewCharacter();
        Assert.True(Global.CharacterOwnership(1003));
    }
}
