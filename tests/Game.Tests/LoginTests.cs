/*
 * Exercises the login scene end to end: consent, Google and guest sign-in, daily rewards, options,
 * help, the gold and cash store, remote config popups, difficulty choice and the back key. Each
 * test boots through Start or StartAsGuest, drives the scene with Do command strings and reads
 * objects through Get and Shown. Restart relaunches the game to check what outlives a session.
 * Tests that change process-wide state, such as the current culture or the remote config file, put
 * it back in a finally block. Levels and TapLevel turn a level id into the numbered suffix that a
 * tap command uses to pick one of several same-named items.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LoginTests : SceneTest
{
    [Fact]
    public void FirstStartAsksForConsentAndAgreeingIsKept()
    {
        Start();
        Assert.True(Shown("gdprPopup"));
        Do("tap gdprPopup/confirmListener");
        Assert.False(Shown("gdprPopup"));

        // The popup stays hidden after the relaunch, which shows that the agreement was stored.
        Restart();
        Assert.False(Shown("gdprPopup"));
    }

    [Fact]
    public void DecliningConsentQuits()
    {
        Start();
        Do("tap gdprPopup/cancleListener");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void GoogleSignInShowsTheGameButtonsAndSignsInByItselfNextTime()
    {
        Start();
        Do("tap gdprPopup/confirmListener");
        Do("tap googleLoginButton");
        Assert.True(Social.localUser.authenticated);
        Assert.True(Shown("gameButtonPanel/startButton"));
        Assert.False(Shown("loginPanel"));

        // After a relaunch the player is authenticated again without tapping anything.
        Restart();
        Assert.True(Social.localUser.authenticated);
        Assert.True(Shown("gameButtonPanel"));
    }

    [Fact]
    public void SignedInPlayerGetsTheCloudCopyOfTheSave()
    {
        Start();
        Do("tap gdprPopup/confirmListener");
        Do("tap googleLoginButton");
        Global.UserGold = 777;
        Global.SaveData();
        // Removing the local SaveData key leaves only the cloud copy, so reading 777 after the
        // relaunch shows that a signed-in player's save came from the cloud.
        PlayerPrefs.DeleteKey("SaveData");

        Restart();
        Assert.Equal(777, Global.UserGold);
    }

    [Fact]
    public void GuestSeesTheNoticeThenTheGuestPopupAndIsLoggedIn()
    {
        Start();
        Do("tap gdprPopup/confirmListener");
        Do("tap guestLoginButton");
        Assert.Equal("UI_Notice_Fisrt", Get<UILabel>("CommonPopup/contentLabel").text);
        Do("tap CommonPopup/confirmListener");
        Do("wait 1");
        Assert.Equal("POPUP_GUESTLOGIN", Get<UILabel>("CommonPopup/contentLabel").text);
        Do("tap CommonPopup/confirmListener");
        Assert.True(Shown("gameButtonPanel"));
        Assert.False(Social.localUser.authenticated);

        // A guest lands on the game buttons on the next launch too, without signing in.
        Restart();
        Assert.True(Shown("gameButtonPanel"));
    }

    [Fact]
    public void SigningOutReturnsToTheLoginPanelAndStaysThere()
    {
        Start();
        Do("tap gdprPopup/confirmListener");
        Do("tap googleLoginButton");
        // Sign-in opens the daily reward popup, which has to be closed before the Google menu can
        // be reached.
        Do("tap dailyRewardPopup/cancelListener");
        Do("tap googleButton");
        Do("tap signOutButton");
        Assert.False(Social.localUser.authenticated);
        Assert.True(Shown("loginPanel/googleLoginButton"));

        Restart();
        Assert.False(Social.localUser.authenticated);
        Assert.True(Shown("loginPanel"));
    }

    [Fact]
    public void DailyRewardOpensOnceADayAndAClaimedDayStaysReceived()
    {
        Start();
        Do("tap gdprPopup/confirmListener");
        Do("tap googleLoginButton");
        Assert.True(Shown("dailyRewardPopup"));
        Do("tap day1/getButton");
        // The second tap on an already claimed day pays nothing, so gold stays at 300.
        Do("tap day1/getButton");
        Assert.Equal(300, Global.UserGold);
        Assert.Equal("x300", Get<UILabel>("rewardManager/itemLabel").text);

        Restart();
        Assert.False(Shown("dailyRewardPopup"));
        Do("tap DailyButton");
        Assert.Equal(LOGIN_REWARD.RECEIVED, Get<LoginRewardItem>("day1").rewardState);
        // On the same day after a relaunch, the popup does not open by itself, and tapping the
        // received day again leaves gold unchanged.
        Do("tap day1/getButton");
        Assert.Equal(300, Global.UserGold);
    }

    [Fact]
    public void DailyRewardDaysAdvanceOnlyAsFarAsTheRewardList()
    {
        StartAsGuest();
        RewardInfos twoDays = new RewardInfos();
        twoDays.rewardList.Add(new RewardInfo { id = 3, count = 100, state = LOGIN_REWARD.ENABLE });
        twoDays.rewardList.Add(new RewardInfo { id = 3, count = 200, state = LOGIN_REWARD.READY });
        // The two-entry list is saved before the relaunch so that the reward popup is built from
        // it.
        Global.SaveCloudData.rewardData = JsonUtility.ToJson(twoDays);
        Global.SaveData();

        Restart();
        for (int day = 0; day < 3; day++)
        {
            // Backdating the last claim by one day before each tap makes every tap count as a new
            // day; three days pass but the list has only two entries, so rewardCount stops at 1
            // and day2 is claimable.
            Global.SaveCloudData.rewardLastestTime = System.DateTime.Now.AddDays(-1).ToString();
            Do("tap DailyButton");
        }
        Assert.Equal(1, Global.SaveCloudData.rewardCount);
        Assert.True(Get<UIButton>("day2/getButton").isEnabled);
    }

    [Fact]
    public void TheDailyRewardDatesStillReadAfterTheDeviceLanguageChanges()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The claim date is written under ko-KR and read back under en-US, so the test passes
            // only if the stored date reads the same under either culture.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            Start();
            Do("tap gdprPopup/confirmListener");
            Do("tap googleLoginButton");
            Do("tap day1/getButton");

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Restart();
            // The start runs to its end, which hides the reward effect.
            Assert.False(Shown("rewardManager"));
            Do("tap DailyButton");
            Assert.True(Shown("dailyRewardPopup"));
            Assert.Equal(LOGIN_REWARD.RECEIVED, Get<LoginRewardItem>("day1").rewardState);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void ClaimingACharacterDayOwnsItAndAnnouncesIt()
    {
        StartAsGuest();
        // Entry 6 is day7, and setting it to ENABLE makes it claimable at once, without waiting
        // seven days.
        Object.FindObjectOfType<LoginControll>().dailyRewardPopup.infos.rewardList[6].state = LOGIN_REWARD.ENABLE;
        Do("tap DailyButton");
        Do("tap day7/getButton");
        Do("wait 3");
        Do("tap rewardManager/buttonOK");
        Do("wait 1");
        Assert.True(Global.CharacterOwnership(1291));
        Assert.True(Shown("UnlockStorePopup"));
    }

    [Fact]
    public void VolumesFollowTheSlidersAndAreRestoredAtTheNextStart()
    {
        StartAsGuest();
        Do("tap optionButton");
        // The bgm slider drives the first AudioSource and the effect slider drives the second;
        // after the relaunch the bgm volume and the effect slider value are both restored.
        Do("set bgmSlilder 0.25");
        Do("set effectSlider 0.5");
        AudioSource[] sources = SoundManager.Instance.GetComponents<AudioSource>();
        Assert.Equal(0.25f, sources[0].volume);
        Assert.Equal(0.5f, sources[1].volume);

        Restart();
        sources = SoundManager.Instance.GetComponents<AudioSource>();
        Assert.Equal(0.25f, sources[0].volume);
        Assert.Equal(0.5f, Object.FindObjectOfType<LoginControll>().optiontPopup.effectSlider.value);
    }

    [Fact]
    public void OptionsOpenHelpWithItsTabsAndTheTutorial()
    {
        StartAsGuest();
        Do("tap optionButton");
        Do("tap helpEvent");
        Assert.True(Shown("HelpPopup"));
        Do("tap HelpPopup/INGAME");
        Assert.True(Shown("IngameHelp"));
        Assert.False(Shown("RuleHelp"));
        Do("tap HelpPopup/RULE");
        Assert.True(Shown("RuleHelp"));
        Do("tap HelpPopup/cancelEventListener");
        Assert.False(Shown("HelpPopup"));

        // The tutorial loads the TestTutorial scene and records Login as the scene it was opened
        // from.
        Do("tap tutorailEvent");
        Assert.Equal("TestTutorial", SceneManager.GetActiveScene().name);
        Assert.Equal("Login", Global.getCurrSeceneName);
    }

    [Fact]
    public void StoreSellsForGoldRefusesWhenShortAndEquipsCharacters()
    {
        StartAsGuest();
        Global.UserGold = 300;
        Do("tap storeButton");
        // store_01 costs exactly the 300 gold and gives 3 hints, and the store's own gold label
        // drops to 0.
        Do("tap store_01/buyEventListner");
        Do("tap CommonPopup/confirmListener");
        Assert.Equal(0, Global.UserGold);
        Assert.Equal(3, Global.GetItemCount(ITEM_KIND.HINT_ITEM));
        Assert.Equal("0", Get<UILabel>("storePopup/goldLabel").text);

        // With no gold left, store_02 shows the low-gold error and grants no ADD_TIME;
        // centerConfirmListener closes that error.
        Do("tap store_02/buyEventListner");
        Assert.Equal("UI_Error_Low_Gold_Item", Get<UILabel>("CommonPopup/contentLabel").text);
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.ADD_TIME));
        Do("tap CommonPopup/centerConfirmListener");

        Global.UserGold = 300;
        Do("tap CHARACTER_KIND");
        Do("tap store_1002/buyEventListner");
        Do("tap CommonPopup/confirmListener");
        Assert.True(Global.CharacterOwnership(1002));
        Assert.Equal(1002, Global.GetCharacterKind);
        // Tapping the 1001 entry equips it directly, with no confirm step.
        Do("tap 0_store_1001/buyEventListner");
        Assert.Equal(1001, Global.GetCharacterKind);
    }

    [Fact]
    public void CashPurchaseAnswersUnpaidAndGrantsNothing()
    {
        StartAsGuest();
        Do("tap storeButton");
        // Without PayNextPurchase the cash store answers unpaid, so neither the item nor the
        // package character 1201 is granted.
        Do("tap store_04/buyEventListner");
        Assert.Equal(0, Global.GetItemCount(ITEM_KIND.HINT_ITEM));
        Do("tap PACKAGE_KIND");
        Do("tap store_05/buyEventListner");
        Assert.False(Global.CharacterOwnership(1201));
    }

    [Fact]
    public void PaidPurchaseGrantsWhatTheCashTableHolds()
    {
        StartAsGuest();
        Do("tap storeButton");
        Do("tap PACKAGE_KIND");
        // The flag is set before each paid purchase; the package grants character 1201 and 10
        // ADD_BOARD_COUNT, and the product of storeDic entry 6 sets noAdPurchase.
        StoreService.PayNextPurchase = true;
        Do("tap store_05/buyEventListner");
        Assert.True(Global.CharacterOwnership(1201));
        Assert.Equal(10, Global.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT));

        StoreService.PayNextPurchase = true;
        IAPMng.Instance.BuyConsumable(JsonDataManager.Instance.storeDic[6].item_product_id);
        Assert.True(Global.SaveCloudData.noAdPurchase);
    }

    [Fact]
    public void NoAdsPurchaseAnswersUnpaidAndTheButtonStaysEnabled()
    {
        StartAsGuest();
        // Confirming without payment leaves noAdPurchase false and the button usable for another
        // try.
        Do("tap NoAdPurchaseButton");
        Do("tap NoAdPurchasePopup/centerConfirmListener");
        Do("tap NoAdPurchasePopup/cancelListener");
        Assert.False(Global.SaveCloudData.noAdPurchase);
        Assert.True(Get<UIButton>("NoAdPurchaseButton").isEnabled);
    }

    [Fact]
    public void GoogleMenuNeedsASignedInPlayer()
    {
        StartAsGuest();
        Do("tap googleButton");
        // A guest sees the leaderboard and achievement buttons disabled until signInButton
        // authenticates; after that, tapping both keeps the popup open.
        Assert.False(Get<UIButton>("GoogleButtonsPopup/learderButton").isEnabled);
        Assert.False(Get<UIButton>("GoogleButtonsPopup/achiveButton").isEnabled);
        Do("tap GoogleButtonsPopup/signInButton");
        Assert.True(Social.localUser.authenticated);
        Do("tap googleButton");
        Assert.True(Get<UIButton>("GoogleButtonsPopup/learderButton").isEnabled);
        Do("tap GoogleButtonsPopup/learderButton");
        Do("tap GoogleButtonsPopup/achiveButton");
        Assert.True(Shown("GoogleButtonsPopup"));
    }

    [Fact]
    public void SharingPaysTheShareReward()
    {
        StartAsGuest();
        Do("tap shareButton");
        // One share grants 2 ADD_BOARD_COUNT and shows the reward effect.
        Assert.Equal(2, Global.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT));
        Assert.True(Shown("rewardManager"));
    }

    [Fact]
    public void RemoteConfigPopupsShowAfterLoginAndTheEventItemIsGrantedOnce()
    {
        string values = Path.Combine(System.AppContext.BaseDirectory, "Firebase", "remote_config.json");
        string original = File.ReadAllText(values);
        try
        {
            // The flags are switched on by text replacement, which only works if the file spells
            // them with exactly this spacing.
            string on = original.Replace("\"info_popup_on\": false", "\"info_popup_on\": true")
                .Replace("\"event_popup_on\": false", "\"event_popup_on\": true");
            File.WriteAllText(values, on);
            StartAsGuest();
            Assert.Equal("A gift for you: 3 hints.", Get<UILabel>("CommonPopup/contentLabel").text);
            Do("back");

            // Event 1 was already shown, so the relaunch shows only the info popup; changing
            // event_id to 2 brings the event popup back.
            Restart();
            Assert.Equal("Welcome back!", Get<UILabel>("CommonPopup/contentLabel").text);
            File.WriteAllText(values, on.Replace("\"event_id\": 1", "\"event_id\": 2"));
            Restart();
            Assert.Equal("A gift for you: 3 hints.", Get<UILabel>("CommonPopup/contentLabel").text);
            Do("tap CommonPopup/centerConfirmListener");
            Assert.Equal(3, Global.GetItemCount(ITEM_KIND.HINT_ITEM));

            // Another launch with the same event id shows only the info popup and the hint count
            // stays at 3, so each event id is granted once.
            Restart();
            Assert.Equal("Welcome back!", Get<UILabel>("CommonPopup/contentLabel").text);
            Do("tap CommonPopup/centerConfirmListener");
            Assert.Equal(3, Global.GetItemCount(ITEM_KIND.HINT_ITEM));
        }
        finally
        {
            // The file is written back even on failure, because the other tests read the same
            // remote config.
            File.WriteAllText(values, original);
        }
    }

    static DifficultGenerate[] Levels() => Object.FindObjectsOfType<DifficultGenerate>();

    /// <summary>Taps the listed level of that id, numbered as the host's `show` numbers the level items.</summary>
    static void TapLevel(int id)
    {
        // FindIndex gives -1 for an absent id, so k becomes 0; a found id gives its 1-based place
        // in the Levels order.
        int k = System.Array.FindIndex(Levels(), l => l.levelID == id) + 1;
        Do("tap LevelGen(Clone)/listener#" + k);
    }

    [Fact]
    public void DifficultyChoiceListsEachTrackAndStartsTheChosenLevel()
    {
        StartAsGuest();
        Do("tap startButton");
        Assert.True(Get<UIToggle>("EASY").value);
        // EASY is on by default; its list holds ids 0, 1, 2, 4 and 5 and shows both the on and the
        // off background sprites.
        Assert.Equal(new[] { 0, 1, 2, 4, 5 }, Levels().Select(l => l.levelID));
        Assert.Equal(new[] { "level_btn_bg", "level_btn_bg_off" }, Levels().Select(l => l.sprite.spriteName).Distinct());

        Do("tap NORMAL");
        // NORMAL lists 8 and 20, and the first of them shows its unlock info text.
        Assert.Equal(new[] { 8, 20 }, Levels().Select(l => l.levelID));
        Assert.Equal("UNLOCKINFO_8", Levels()[0].unlockInfoLabel.text);

        Do("tap EASY");
        TapLevel(0);
        // Picking an ordinary level opens the Lobby with difficulty 0 and the endless flag off.
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Global.SelectDifficult);
        Assert.False(Global.IsInfinty);
    }

    [Fact]
    public void EndlessLevelExplainsItselfThenStartsTheGame()
    {
        StartAsGuest();
        // levelState is set before the tap so the endless list, ids 100 and 101, is built from it;
        // the chosen level first asks for confirmation in CheckBoxPopup.
        Global.SaveCloudData.levelState = 81;
        Do("tap startInfinityButton");
        Assert.Equal(new[] { 100, 101 }, Levels().Select(l => l.levelID));
        TapLevel(100);
        Assert.True(Shown("CheckBoxPopup"));
        Do("tap CheckBoxPopup/confirmListener");
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.True(Global.IsInfinty);
    }

    [Fact]
    public void BackKeyClosesTheTopPopupThenOffersToQuit()
    {
        StartAsGuest();
        Do("tap DailyButton");
        Do("tap dailyRewardPopup/cancelListener");
        Do("wait 1");
        Do("tap optionButton");
        // The first back closes the options popup, and the second, with nothing open, asks to
        // quit.
        Do("back");
        Assert.False(Shown("optiontPopup"));
        Do("back");
        Assert.Equal("UI_EXIT_Confirm", Get<UILabel>("CommonPopup/contentLabel").text);

        Do("back");
        Do("tap storeButton");
        Do("tap store_02/buyEventListner");
        Do("tap CommonPopup/centerConfirmListener");
        // Closing the low-gold error with centerConfirmListener must not be taken as a quit.
        Assert.False(EngineLoop.QuitRequested);
        Do("wait 1");
        // Back closes the store, the next back opens the quit prompt, and confirming that prompt
        // requests the quit.
        Do("back");
        Do("back");
        Do("tap CommonPopup/confirmListener");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void BackKeyClosesTheNewestOfSeveralOpenPopups()
    {
        StartAsGuest();
        foreach (string button in new[] { "NoAdPurchaseButton", "optionButton", "googleButton", "storeButton",
            "optiontPopup/eventListener", "DailyButton", "GoogleButtonsPopup/bgButton" })
            Do("tap " + button);
        Do("wait 1");

        // The daily popup, opened last, closes first while the store stays open; two more backs
        // close the store and the no-ads popup, which leaves the quit prompt for the final back.
        Do("back");
        Do("wait 1");
        Assert.False(Shown("dailyRewardPopup"));
        Assert.True(Shown("storePopup"));
        Do("back");
        Do("back");
        Do("wait 1");
        Assert.False(Shown("storePopup"));
        Assert.False(Shown("NoAdPurchasePopup"));
        Do("back");
        Assert.Equal("UI_EXIT_Confirm", Get<UILabel>("CommonPopup/contentLabel").text);
    }
}
