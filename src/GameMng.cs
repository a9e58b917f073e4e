/*
 * Runs one play scene of a board puzzle. It ties the board, drag input, timer, item buttons, ads,
 * rewards and popups together, and moves play through GAME_STATE values. Awake and Start build the
 * CoreManager, wire every button and popup callback, and load the reward odds, then call
 * GameStart. Its StartGame coroutine loads the map, resets the counters and ends in state NONE,
 * which opens input. Each tile event from backBoardManager runs StartClearEffect, which spends a
 * board, resolves captures and chains, and then ends the round, runs out, or resumes. gameState is
 * the shared gate: most handlers and timer resumes act only when it is NONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMng : MonoBehaviour
{
    public UILabel roundLabel;
    public UILabel gameStartLabel;
    public UILabel charaterStateLabel;

    private int roundNum;
    private readonly string roundStr = "{0} Round";
    private readonly string scoreStr = "Score : {0}";

    private int totalRemainTime;

    public UILabel boardCountLabel;
    public UILabel minBoardCountLabel;

    public UIEventListener pauseEventListener;
    public UIEventListener pauseInfModeEventListener;

    public UIButton hintButton;
    public UIButton addTimeButton;
    public UIButton boardCountButton;
    public UIButton showADButton;
    public UIButton helpButton;

    public UISprite adItemIcon;
    public UILabel adTimeLabel;

    public UITexture texture;

    /// <summary>
    /// Read in Awake from gameStartLabel, charaterStateLabel and roundLabel. Only startTweener is
    /// replayed, by startRound before each later round.
    /// </summary>
    private UITweener[] startTweener;
    private UITweener[] charaterTweener;
    private UITweener[] roundTweener;

    readonly int normalScore = 100;

    /// <summary>
    /// Indexed by (int)ITEM_KIND, the same index as buttons, so the label order must follow the
    /// ITEM_KIND numbering.
    /// </summary>
    public UILabel[] itemCountLabel;

    /// <summary>
    /// Seconds the clear effect stays on the effectList boards before resultEffect gets the star
    /// count; see StartClearEffect(int).
    /// </summary>
    public float effectTime = 0.5f;

    public UIPanel effectPanel;
    public UISprite labelBackSprite;

    #region Bottom UI Buttons
    /// <summary>
    /// Awake fills it as hint, add-time, board-count so that buttons[(int)kind] matches ITEM_KIND.
    /// SetItemCountLabel, AddItem and CheckItem all index it that way.
    /// </summary>
    private List<UIButton> buttons = new List<UIButton>();
    #endregion

    #region Components
    /// <summary>
    /// Starting board count. Start copies it into currBoardCount, but StartGame overwrites both
    /// counters from the map data before play.
    /// </summary>
    [HideInInspector]
    public int boardCount;
    /// <summary>
    /// Boards still available this round. Each tile event takes one, and undo and GetOneChance give
    /// one back. maxBoardCount - currBoardCount is the number used, the gap that sets stars, score
    /// and gold.
    /// </summary>
    private int currBoardCount;
    /// <summary>
    /// Boards granted for the current round: the map's boardCount plus the character's
    /// ADD_BOARD_COUNT ability. GetOneChance raises it together with currBoardCount.
    /// </summary>
    private int maxBoardCount;
    public TimeManager timeManager;
    public BackBoardManager backBoardManager;
    public ResultPopupManager resultPopup;
    public InfModResultManager infModResultPopup;
    public GameOverPopupManager gameOverPopup;
    public TopUIManager topUI;
    public OptionPopup optionPopup;
    public PausePopup pausePopup;
    public StorePopup storePopup;

    public GoldRewardPopup goldRewardPopup;

    public CoreManager coreMng;
    /// <summary>
    /// Enemy-type boards collected by GetBoardList at game and round start. The clear and target
    /// effects light these boards.
    /// </summary>
    private List<GenerateBackBoard> effectList = new List<GenerateBackBoard>();

    public DragBoard dragBoard;
    public MissionBoard missionBoard;
    public CharacterSkill characterSkill;
    public ResultEffect resultEffect;

    public GameObject ballon;

    public RewardManager rewardManager;
    public ParticleSystem addItemParticle;

    [HideInInspector]
    public int defaultTime;

    /// <summary>
    /// Next difficulty, found as the first dictionary entry whose id is above the current
    /// difficulty and below infinityLevelID. It is shared by OnClickHome, NextUnlockLevel,
    /// NextLevelGuide and MoveNext, and keeps its old value when no entry matches.
    /// </summary>
    DifficultDataInfo nextLevelInfo;

    /// <summary>
    /// Shared gate for input. NONE means playing, and the item, pause, help and ad buttons and
    /// OnClickCancle's timer resume act only then. CheckHint also accepts AD.
    /// </summary>
    [HideInInspector]
    private GAME_STATE gameState;

    /// <summary>
    /// Restarts since the last OnClickNext, counted only without the no-ads purchase. The ad paths
    /// show an interstitial when it is a positive multiple of InPlay_Ad_Frequency_Replay.
    /// </summary>
    int replayCount;

    public ItemGuidePopup itemGuide;

    /// <summary>
    /// Ordered levels of the item suggestion shown by setItemGuide. The level only moves to a later
    /// value, so once HINT_ITEM is reached no other item guide appears until StartGame or
    /// OnGameClear sets NONE.
    /// </summary>
    private enum ITEM_GUIDE_STATE
    {
        NONE,
        ADD_BOARD_COUNT,
        ADD_TIME,
        HINT_ITEM,
    }
    ITEM_GUIDE_STATE itemGuideState = ITEM_GUIDE_STATE.NONE;

    public ContinuePopup continuePopup;

    /// <summary>
    /// Thresholds on a 1..1000 roll for the stage reward. Start builds them by subtracting ten
    /// times each percent in turn from 1000. With the defaults 20/30/50 they are 800, 500 and 0:
    /// rolls 801-1000 give a hint, 501-800 add-time and 1-500 board count.
    /// </summary>
    int rewardStageHint;
    int rewardStageTimer;
    int rewardStageAddBoard;

    /// <summary>
    /// The same thresholds for the challenge roll after every fifth round. With the defaults
    /// 40/30/30 they are 600, 300 and 0, so the odds are hint 40%, add-time 30% and board count
    /// 30%.
    /// </summary>
    int rewardChallengeHint;
    int rewardChallengeTimer;
    int rewardChallengeAddBoard;

    public GuideChat guideChat;

    public Opening openingMng;

    #endregion
    #region Normal Values
    /// <summary>
    /// Extra seconds the next StartGame adds to the map time when isTimeAddRestart is set.
    /// </summary>
    readonly int AddRestartTime = 10;

    /// <summary>
    /// Saved by OnClickStore and put back by StoreCloseAction, so the store can open from play or
    /// from a result popup without losing the state.
    /// </summary>
    GAME_STATE stateBeforeStore;
    /// <summary>
    /// Set when the review page is opened. The next resume in OnApplicationPause clears it and
    /// continues with OnClickNext.
    /// </summary>
    bool isReview;

    /// <summary>
    /// Index of the next board hint and count of hints used this round. CheckHint refuses once it
    /// reaches HintCount2(). It is reset at game start, on continue and on each round clear.
    /// </summary>
    int hintCnt;
    #endregion
    #region Challenge Values

    /// <summary>
    /// Pelicon counts pushed before each tile event so undo can restore currChangeCharacter. It is
    /// cleared at the start of each game and round, so undo never crosses a round.
    /// </summary>
    Stack<int> changeCharacterStack = new Stack<int>();
    #endregion

    /// <summary>
    /// One-shot flag from OnClickAddTimeRestart. StartGame adds AddRestartTime and then clears it.
    /// </summary>
    bool isTimeAddRestart;

    /// <summary>
    /// Resource path pattern for the capture effect prefab. GainCellEffect fills it with a
    /// direction name.
    /// </summary>
    readonly string EFFECT_NAME = "Fx/MagicNovaBlue_{0}";
    /// <summary>
    /// Pelicons gathered so far. GainCellEffect adds to it and undo restores it. It feeds the
    /// mission label, the challenge gold and the result popups.
    /// </summary>
    int currChangeCharacter;

    /// <summary>
    /// Item chosen by the last reward roll or share reward. rewardOK and AddReward show it, then
    /// set it to NONE.
    /// </summary>
    ITEM_KIND rewardKind;

    /// <summary>
    /// End of the three-minute cooldown after an ad-for-hint, kept in PlayerPrefs under
    /// InGameAdTimer.
    /// </summary>
    System.DateTime adRewardTime;

    /// <summary>
    /// Challenge totals summed by CalcScore for each cleared round. totalPelicon holds
    /// currChangeCharacter as of the last CalcScore, so each round's gold counts only newly
    /// gathered pelicons.
    /// </summary>
    int finalScore;
    int finalGold;
    int totalPelicon;
    /// <summary>
    /// True on the first two stages of difficulty 0. StartGame then points the finger guide at the
    /// first hint cell.
    /// </summary>
    bool isGuide;

    #region Delegate
    public delegate void DestroyEnemy();

    #endregion

    /// <summary>
    /// Sets up the CoreManager and the static UI before Start runs. In challenge mode the item
    /// counts are cleared and all item buttons disabled. It also links the board callbacks and
    /// resets the replay and challenge stage counters kept in GlobalManager.
    /// </summary>
    protected void Awake()
    {
        Singleton<LoadingPopup>.Instance.EnablePopup(false);

        // CoreManager has to be initialised here, before Start creates the board and any tile
        // event uses its matching methods. overMatch fires Match4Guide.
        coreMng = new CoreManager();
        coreMng.InitDirection();
        coreMng.InitGainCell();
        coreMng.InitVerification();
        coreMng.overMatch = Match4Guide;

        #region UI Setting
        charaterTweener = charaterStateLabel.GetComponents<UITweener>();
        startTweener = gameStartLabel.GetComponents<UITweener>();
        roundTweener = roundLabel.GetComponents<UITweener>();

        gameStartLabel.gameObject.SetActive(false);
        #endregion

        #region BottomUI Setting
        buttons.Add(hintButton);
        buttons.Add(addTimeButton);
        buttons.Add(boardCountButton);

        // Challenge mode starts with no items. The label loop below then shows zeros, and
        // SetItemCountLabel keeps the empty buttons off in that mode.
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<GlobalManager>.Instance.ClearItemCount();
            AllItemDisable();
        }
        for (int i = 0; i < itemCountLabel.Length; i++)
        {
            SetItemCountLabel((ITEM_KIND)i);
        }
        #endregion

        // dragBoard and backBoardManager read gameState through GetState instead of holding a
        // copy, so they always see the current value.
        dragBoard.blockInspector = backBoardManager.FindNearTarget;
        dragBoard.getState = GetState;
        resultEffect.result = ShowAd_Success;
        dragBoard.SetCharacter(Singleton<GlobalManager>.Instance.GetCharacterKind);
        backBoardManager.getState = GetState;
        backBoardManager.setMissionCharater = missionBoard.SetCharacter;
        resultPopup.ItemGuideAction = ItemGuidePopup;

        Singleton<TargetInfo>.Instance.DisableInfo();

        ballon.SetActive(false);

        // Disables the ad button when the no-ads purchase is owned. It is also handed to
        // NoAdPurchasePopup so that popup can run the same check.
        CheckAdsPurchase();
        NoAdPurchasePopup.instance.checkDelegate = CheckAdsPurchase;

        // The replay and challenge stage counters in GlobalManager start at zero for each load of
        // this scene.
        Singleton<GlobalManager>.Instance.ReplayCount = 0;
        Singleton<GlobalManager>.Instance.ChallengeMode_Stage = 0;
    }
   
    /// <summary>
    /// Runs after Awake. It loads the chapter background, wires every button and popup callback,
    /// hides the popups, builds the board and starts the first game, then sets the reward targets
    /// and reward odds. Only difficulty 0, stage 0 plays the opening first, and it is handed
    /// GameStart as its callback.
    /// </summary>
    public void Start()
    {
        // A selectChapter missing from chapterDic throws KeyNotFoundException. Resources.Load
        // returns null for a missing picture, which leaves the texture empty.
        var chapterPic = Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapterPic;
        texture.mainTexture = Resources.Load(string.Format("BackGround/{0}", chapterPic)) as Texture;

        /// Listener Setting
        pauseEventListener.onClick = OnClickPauseButton;
        pauseInfModeEventListener.onClick = OnClickPauseButton;

        // Bottom item buttons. Each of these five handlers returns at once unless gameState is
        // NONE.
        EventDelegate.Add(hintButton.onClick, OnClickHint);
        EventDelegate.Add(addTimeButton.onClick, OnClickAddTime);
        EventDelegate.Add(boardCountButton.onClick, OnClickAddBoadCount);
        EventDelegate.Add(showADButton.onClick, OnClickShowAd);
        EventDelegate.Add(helpButton.onClick, OnClickHelp);

        // The three result popups share the restart and store handlers. The challenge result's
        // home button goes to the login scene instead of the lobby, and only that popup offers
        // continues.
        gameOverPopup.reStartEvnet = OnClickRestart;
        gameOverPopup.homeEvnet = OnClickHome;
		gameOverPopup.shopEvnet = OnClickStore;

		resultPopup.reStartEvnet = OnClickRestart;
		resultPopup.homeEvnet = OnClickHome;
		resultPopup.storeEvnet = OnClickStore;
        resultPopup.nextEvnet = CheckReview;

		infModResultPopup.reStartEvnet = OnClickRestart;
        infModResultPopup.homeEvnet = OnClickTitle;
        infModResultPopup.storeEvnet = OnClickStore;
        infModResultPopup.continueADEvnet = OnContinueAD;
        infModResultPopup.continueGoldEvnet = OnContinueGold;
        

        // Character skills reuse the item actions but skip the item-count check and the decrement
        // done by the button handlers.
        characterSkill.hintDelegate = HintAction;
        characterSkill.timeAddDelegate = AddTimeAction;
        characterSkill.returnBoardDelegate = ReturnAction;

        // All popups start hidden and become visible only through their ShowPopup calls.
        optionPopup.OnEnablePopup(false);
        resultPopup.OnEnablePopup(false);
        infModResultPopup.OnEnablePopup(false);
        gameOverPopup.OnEnablePopup(false);
        storePopup.OnEnablePopup(false);
        pausePopup.OnEnablePopup(false);
        resultEffect.EnableResultEffect(false);

        /// Pause Setting
        pausePopup.homeDelegate = OnClickHome;
        pausePopup.optionDelegate = optionPopup.ShowPopup;
        pausePopup.restartDelegate = OnClickRestart;
        // Resume and exit both go through OnClickCancle, which resumes the timer only in state
        // NONE.
        pausePopup.resumeDelegate = OnClickCancle;
        pausePopup.exitDelegate = OnClickCancle;
        pausePopup.titleDelegate = OnClickTitle;

        storePopup.closeAction = StoreCloseAction;
        storePopup.useCharacter = UseCharacter;

		UnlockStorePopup.instance.SetDelegate(UseCharacter, UseCharacter, OnClickCancle);

        ///Time 설정.
        rewardManager.buttonEvent = rewardOK;

        // Timer expiry goes through ShowAd_Failed so an ad can come before OnGameOver.
        // DisplayTimeLabel receives each time update.
        timeManager.gameOverDelegate = ShowAd_Failed;
        timeManager.setTimeDelegate = DisplayTimeLabel;

        currBoardCount = boardCount;

        // The board is created once, here, with OnClickTileEvent as the per-tile callback. Later
        // games reuse it through ResetBackBoard with the same callback.
        backBoardManager.CreateBackBoard(OnClickTileEvent);

        if(Singleton<GlobalManager>.Instance.SelectDifficult == 0 && Singleton<GlobalManager>.Instance.selectStage == 0)
        {
			openingMng.ShowOpening(GameStart);
		}
		else
		{
			GameStart();
		}
        

        rewardManager.gameObject.SetActive(false);
        // 보상의 Target 설정.
        rewardManager.AddPosition(ITEM_KIND.HINT_ITEM, hintButton.transform);
        rewardManager.AddPosition(ITEM_KIND.ADD_TIME, addTimeButton.transform);
        rewardManager.AddPosition(ITEM_KIND.ADD_BOARD_COUNT, boardCountButton.transform);

        // resultPopup drives the stage reward: SetReward rolls and grants the item, and GetReward
        // plays its fly-in effect, which ends in rewardOK.
        resultPopup.GetReward = GetReward;
        resultPopup.SetReward = SetReward;

        goldRewardPopup.gameObject.SetActive(false);
        // Cancelling the continue offer goes straight to the challenge results.
        continuePopup.CancelDelegate = InfResultOn;

        // Remote values reach the prefs only when the remote hint percent is nonzero. A zero there
        // leaves all three stored percents as they were.
        if (Singleton<RemoteConfig>.Instance.Normal_Hint_Percent != 0)
		{
			SecurityPlayerPrefs.SetInt("Normal_Mode_Hint_Percent", Singleton<RemoteConfig>.Instance.Normal_Hint_Percent);
			SecurityPlayerPrefs.SetInt("Normal_Mode_TimeAdd_Percent", Singleton<RemoteConfig>.Instance.Normal_TimeAdd_Percent);
			SecurityPlayerPrefs.SetInt("Normal_Mode_Revert_Percent", Singleton<RemoteConfig>.Instance.Normal_Revert_Percent);
		}
        if (Singleton<RemoteConfig>.Instance.Challenge_Hint_Percent != 0)
		{
			SecurityPlayerPrefs.SetInt("Challenge_Mode_Hint_Percent", Singleton<RemoteConfig>.Instance.Challenge_Hint_Percent);
			SecurityPlayerPrefs.SetInt("Challenge_Mode_TimeAdd_Percent", Singleton<RemoteConfig>.Instance.Challenge_TimeAdd_Percent);
			SecurityPlayerPrefs.SetInt("Challenge_Mode_Revert_Percent", Singleton<RemoteConfig>.Instance.Challenge_Revert_Percent);
		}
        // Each threshold is the previous one minus ten times a percent. If the stored percents add
        // up to less than 100, the lowest threshold stays above 0 and low rolls give no item; for
        // example 20/30/40 gives 800, 500 and 100, so rolls 1-100 miss.
        rewardStageHint = 1000 - SecurityPlayerPrefs.GetInt("Normal_Mode_Hint_Percent", 20) * 10;
        rewardStageTimer = rewardStageHint - SecurityPlayerPrefs.GetInt("Normal_Mode_TimeAdd_Percent", 30) * 10;
        rewardStageAddBoard = rewardStageTimer - SecurityPlayerPrefs.GetInt("Normal_Mode_Revert_Percent", 50) * 10;

        rewardChallengeHint = 1000 - SecurityPlayerPrefs.GetInt("Challenge_Mode_Hint_Percent", 40) * 10;
        rewardChallengeTimer = rewardChallengeHint - SecurityPlayerPrefs.GetInt("Challenge_Mode_TimeAdd_Percent", 30) * 10;
        rewardChallengeAddBoard = rewardChallengeTimer - SecurityPlayerPrefs.GetInt("Challenge_Mode_Revert_Percent", 30) * 10;

        // Restores the cooldown end saved by ShowAdUseItem.
        adRewardTime = CommonUtil.StringToDateTime(PlayerPrefs.GetString("InGameAdTimer", string.Empty));

        // Pelicon fly effects end in ChangeMissionCount, and reward-controller effects end in
        // AddReward.
        Singleton<TargetEffectManager>.Instance.SetEndDelegate(ChangeMissionCount);
        Singleton<Reward_Controller>.Instance.SetObject(this.rewardManager);
        Singleton<Reward_Controller>.Instance.SetEndAction(AddReward);
        PreviewGifPopup.instance.NextStep = ShowAd_Success;
    }

    #region Normal Delegate
    /// <summary>
    /// Restarts the current stage. Coroutines are stopped first so a running StartGame,
    /// StartClearEffect or round setup cannot keep changing state after the reset. Without the
    /// no-ads purchase the restart is counted for ad frequency and reported as an event.
    /// </summary>
    void OnClickRestart()
    {
        StopAllCoroutines();

        if(Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            RestartStage();
            return;
        }
        replayCount++;
        Debug.Log($"replayCount : {replayCount}, replayCount % 2 : {(replayCount % 2)}");
        RestartStage();
        Singleton<Event_Controller>.Instance.Clcik_ReStartButton(Singleton<GlobalManager>.Instance.IsInfinty);
    }
    /// <summary>
    /// Closes whichever result popups are open, escapes the pause popup, clears the popup stack,
    /// resets the board and starts a fresh game.
    /// </summary>
    private void RestartStage()
    {
        Singleton<LoadingPopup>.Instance.EndLoading();

        if (resultPopup.isEnable)
        {
            resultPopup.OnEnablePopup(false);
        }
        if (infModResultPopup.isEnable)
        {
            infModResultPopup.OnEnablePopup(false);
        }
        if (gameOverPopup.isEnable)
        {
            gameOverPopup.OnEnablePopup(false);
        }
        pausePopup.Esc();
        Singleton<PopupManager>.Instance.ClearPopup();
        backBoardManager.ResetBackBoard(OnClickTileEvent);
        GameStart();
    }
    /// <summary>
    /// Restart variant that leaves the pause popup and the popup stack alone and sets
    /// isTimeAddRestart, so the new game gets AddRestartTime extra seconds.
    /// </summary>
    void OnClickAddTimeRestart()
    {
        if (resultPopup.isEnable)
        {
            resultPopup.OnEnablePopup(false);
        }
        if (infModResultPopup.isEnable)
        {
            infModResultPopup.OnEnablePopup(false);
        }
        if (gameOverPopup.isEnable)
        {
            gameOverPopup.OnEnablePopup(false);
        }

        backBoardManager.ResetBackBoard(OnClickTileEvent);
        isTimeAddRestart = true;
        GameStart();
    }
    void OnClickStore() // 상점 보기
    {
        // The store closes through StoreCloseAction, which restores this saved state and resumes
        // the timer only when it was NONE.
        stateBeforeStore = gameState;
        gameState = GAME_STATE.STORE;
        storePopup.ShowPopup(0);
    }
    void OnClickStoreCharacter() // 상점 캐릭터 탭 보기
    {
        storePopup.ShowPopup(1);
    }
    /// <summary>
    /// Buys the character with gold only when it is unowned and gold-priced. The selection and the
    /// drag cursor update happen in every case.
    /// </summary>
    void UseCharacter(int kind) // 캐릭터 사용.
    {
        CharacterDataInfo data = Singleton<JsonDataManager>.Instance.characterDic[kind];
        if (!Singleton<GlobalManager>.Instance.CharacterOwnership(kind) && CommonUtil.EnumParse<PRICE_KIND>(data.character_price_type) == PRICE_KIND.GOLD) // 구매 여부 확인.
        {
            Singleton<GlobalManager>.Instance.BuyCharacter(kind);
            Singleton<GlobalManager>.Instance.UserGold -= data.character_price;
            resultPopup.SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);
        }

        Singleton<GlobalManager>.Instance.SelectCharacter(kind);
        dragBoard.SetCharacter(kind);

    }
    /// <summary>
    /// Returns to the lobby, first advancing the saved unlock progress levelState when this
    /// difficulty's unlock stage is reached. The checks mirror NextUnlockLevel: a stage before
    /// difficult_next_unlock, or difficulty id 5, goes straight to the lobby.
    /// </summary>
    void OnClickHome()
    {
		var difficultData = Singleton<JsonDataManager>.Instance.difficultDic[Singleton<GlobalManager>.Instance.SelectDifficult];

		// selectStage is zero-based. With difficult_next_unlock 10, indexes 0-8 leave early and
		// index 9, the tenth stage, goes on to the unlock check.
		if (Singleton<GlobalManager>.Instance.selectStage + 1 < difficultData.difficult_next_unlock)
		{
			SceneManager.LoadScene("Lobby");
			return;
		}

		if (difficultData.difficult_id == 5)
		{
			SceneManager.LoadScene("Lobby");
			return;
		}

		// levelState is tested one digit at a time: the tens digit for difficult_level 1,
		// otherwise the ones digit, against this difficulty's id. For example levelState 12
		// matches id 1 on the tens test and id 2 on the ones test. At 130 or above no more unlocks
		// happen.
		if (((difficultData.difficult_level == 1) ?
			(Singleton<GlobalManager>.Instance.SaveCloudData.levelState / 10 == difficultData.difficult_id) :
			(Singleton<GlobalManager>.Instance.SaveCloudData.levelState % 10 == difficultData.difficult_id)) &&
			Singleton<GlobalManager>.Instance.SaveCloudData.levelState < 130)
		{

			foreach (var i in Singleton<JsonDataManager>.Instance.difficultDic)
			{
				if (i.Value.difficult_id > Singleton<GlobalManager>.Instance.SelectDifficult && i.Value.difficult_id < Singleton<GlobalManager>.Instance.infinityLevelID)
				{
					nextLevelInfo = i.Value;
					break;
				}
			}

			if (nextLevelInfo != null)
			{
				// A next level of 0 advances the ones digit and a next level of 1 the tens digit.
				// Finishing difficulty 2 advances the ones digit by two. A next id of 20 sets the
				// value to 130, and leaving difficulty 0 then adds 80.
				if (nextLevelInfo.difficult_level == 0)
				{
					Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 1;
                    if(difficultData.difficult_id == 2)
					{
                        Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 1;
					}
				}
				else if (nextLevelInfo.difficult_level == 1)
				{
					Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 10;
				}
				if (nextLevelInfo.difficult_id == 20)
				{
					Singleton<GlobalManager>.Instance.SaveCloudData.levelState = 130;
				}
				if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
					Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 80;

				// The new value is saved to the secure prefs and through SaveData before the scene
				// changes.
				SecurityPlayerPrefs.SetInt("LevelClearState", Singleton<GlobalManager>.Instance.SaveCloudData.levelState);
				Singleton<GlobalManager>.Instance.SaveData();

				SceneManager.LoadScene("Lobby");
				return;
			}
			else
			{
				Debug.LogError("next Unlock Info null");
			}
		}

		SceneManager.LoadScene("Lobby");
	}
	void OnClickTitle()
	{
		SceneManager.LoadScene("Login");
	}

    /// <summary>
    /// Handler for the result popup's next button. Unless the review is finished, each call counts
    /// ReviewCount up. Once the count is above 24 it is reset to 1 and the review prompt is shown,
    /// whose buttons lead to GoStore or OnClickNext. Otherwise play goes straight on to
    /// OnClickNext.
    /// </summary>
    void CheckReview()
    {
		 bool isEvent = false;
		 if (!Singleton<GlobalManager>.Instance.SaveCloudData.ReviewEnd)
		 {
			 if (Singleton<GlobalManager>.Instance.SaveCloudData.ReviewCount > 24)
			 {
				 isEvent = true;
				 Singleton<GlobalManager>.Instance.SaveCloudData.ReviewCount = 1;
			 }
			 else
			 {
				 Singleton<GlobalManager>.Instance.SaveCloudData.ReviewCount++;
				 SecurityPlayerPrefs.SetInt("ReviewCount", Singleton<GlobalManager>.Instance.SaveCloudData.ReviewCount);
			 }
		 }

		 if (isEvent)
		 {
			 CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "GO", Localization.Get("UI_POPUP_REVIEW_CONTENT", true),
					  GoStore, OnClickNext);
		 }
		 else
		 {
			 OnClickNext();
		 }
    }

	/// <summary>
	/// Marks the review done for good and opens the store page. Play resumes with OnClickNext when
	/// the app comes back; see OnApplicationPause.
	/// </summary>
	void GoStore()
	{
		Singleton<GlobalManager>.Instance.SaveCloudData.ReviewEnd = true;
		SecurityPlayerPrefs.SetInt("ReviewEnd", 1);
		isReview = true;
		Application.OpenURL("market://details?id=com.example.puzzlegame");
	}

	/// <summary>
	/// Moves on after a cleared stage. The replay counters are reset so ad frequency counts from
	/// zero on the new stage. No-ads owners and difficulties at or above AD_BLOCK_ALL go straight
	/// to LoadNextLevel; others first go through NextUnlockLevel, which can offer the next
	/// difficulty.
	/// </summary>
	void OnClickNext()
	{
        replayCount = 0;
        Singleton<GlobalManager>.Instance.ReplayCount = 0;
        Singleton<GlobalManager>.Instance.ChallengeMode_Stage = 0;
        
        StopAllCoroutines();


        if(Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            LoadNextLevel();
            return;
        }
        else if(Singleton<GlobalManager>.Instance.SelectDifficult >= ConstCollect.AD_BLOCK_ALL)
        {
            Debug.Log("Current Difficult : " + Singleton<GlobalManager>.Instance.SelectDifficult);
            LoadNextLevel();
            return;
        }
        else
        {
            NextUnlockLevel();
            return;
        }
    }
   
    /// <summary>
    /// Advances selectStage. When the new stage runs past the chapter data it ends the difficulty
    /// with a clear reward; otherwise it resets the board and starts the next stage. Stage numbers
    /// run on across chapters, and selectStage % 20 is the index inside the chapter.
    /// </summary>
    void LoadNextLevel()
    {
        Singleton<LoadingPopup>.Instance.EndLoading();

        Singleton<GlobalManager>.Instance.selectStage++;

        // For example, stage 19 becomes 20: 20 % 20 == 0, so selectChapter goes up by one and the
        // new stage is index 0 of the next chapter.
        if (Singleton<GlobalManager>.Instance.selectStage != 1 && Singleton<GlobalManager>.Instance.selectStage % 20 == 0)
        {
            Singleton<GlobalManager>.Instance.selectChapter += 1;
        }

        var difficultData = Singleton<JsonDataManager>.Instance.difficultDic[Singleton<GlobalManager>.Instance.SelectDifficult];
        LEVELCLEARINFO levelclearInfo = LEVELCLEARINFO.NONE;
        // The difficulty is finished when the chapter is missing or has fewer than selectStage %
        // 20 + 1 entries. For example, stage 47 needs a chapter length of at least 8.
        if (!Singleton<JsonDataManager>.Instance.chapterDic.ContainsKey(Singleton<GlobalManager>.Instance.selectChapter) ||
			Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter.Length < Singleton<GlobalManager>.Instance.selectStage % 20 + 1)
        {
            if (difficultData != null)
            {
                int clearStarCount = Singleton<GlobalManager>.Instance.GetClearStar(difficultData.difficult_id);
				int maxStarCount = Singleton<GlobalManager>.Instance.MaxStar(difficultData.difficult_fileName);

				// Fewer stars than the difficulty's maximum give a NORMAL clear, and full stars a
				// PERFACT clear. With null difficulty data levelclearInfo stays NONE.
				if (clearStarCount < maxStarCount)
                {
                    levelclearInfo = LEVELCLEARINFO.NORMAL;
                }
                else
                {
                    levelclearInfo = LEVELCLEARINFO.PERFACT;
                }
            }

            // SaveLevelClearReward returns the gold to add, or -100 when loading failed. Zero or
            // negative results add nothing.
            int reward = Singleton<GlobalManager>.Instance.SaveLevelClearReward(levelclearInfo);
            if (reward > 0)
            {
                Singleton<GlobalManager>.Instance.UserGold += reward;
                Singleton<GlobalManager>.Instance.SaveData();
            }
            else if(reward == -100)
            {
                Debug.LogError("Data Load Failed...");
            }

			// Both popups continue with NextLevelGuide. With NONE no popup is shown and this path
			// ends here.
			if (levelclearInfo == LEVELCLEARINFO.NORMAL)
				goldRewardPopup.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "CLEAR", "UI_Popup_Level_Clear", reward, NextLevelGuide);
			else if (levelclearInfo == LEVELCLEARINFO.PERFACT)
				goldRewardPopup.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "CLEAR", "UI_Popup_Level_Perfact", reward, NextLevelGuide);

            if (levelclearInfo == LEVELCLEARINFO.NORMAL)
            {
                Singleton<Event_Controller>.Instance.Normal_LevelClear(Singleton<GlobalManager>.Instance.SelectDifficult);
            }
            else if (levelclearInfo == LEVELCLEARINFO.PERFACT)
            {
                Singleton<Event_Controller>.Instance.Normal_LevelClearPerfect(Singleton<GlobalManager>.Instance.SelectDifficult);
            }

			Singleton<GooglePlayMng>.Instance.UnlockAchievement(Singleton<GlobalManager>.Instance.SelectDifficult);

            return;
        }
        else
        {
            // Mid-difficulty stage: a PERFACT reward is paid only when every star is already
            // collected. When it is paid, its popup replaces starting the next stage here, and
            // NextLevelGuide continues from it.
            if (difficultData != null)
            {
                int clearStarCount = Singleton<GlobalManager>.Instance.GetClearStar(difficultData.difficult_id);
                int maxStarCount = Singleton<GlobalManager>.Instance.MaxStar(difficultData.difficult_fileName);

                if (clearStarCount == maxStarCount)
                {
                    levelclearInfo = LEVELCLEARINFO.PERFACT;

                    int reward = Singleton<GlobalManager>.Instance.SaveLevelClearReward(levelclearInfo);
                    if (reward > 0)
                    {
                        Singleton<GlobalManager>.Instance.UserGold += reward;
                        Singleton<GlobalManager>.Instance.SaveData();

                        goldRewardPopup.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "CLEAR", "UI_Popup_Level_Perfact", reward, NextLevelGuide);
                        return;
                    }
                    else if (reward == -100)
                    {
                        Debug.LogError("Data Load Failed...");
                    }
                }               
            }

            // Starts the next stage in place, without reloading the scene.
            resultPopup.OnEnablePopup(false);
            backBoardManager.ResetBackBoard(OnClickTileEvent);
            GameStart();

            if (Singleton<GlobalManager>.Instance.IsInfinty)
            {
                Singleton<Event_Controller>.Instance.StartChallengeMode_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.SelectDifficult);
            }
            else
            {
                var stageInfo = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
                if (stageInfo != null)
                {
                    Singleton<Event_Controller>.Instance.StartNormalMode_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.selectChapter,stageInfo.starCount, Singleton<GlobalManager>.Instance.SelectDifficult);
                    Singleton<Event_Controller>.Instance.StartNormalMode_Divide_By_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.selectChapter, stageInfo.starCount , Singleton<GlobalManager>.Instance.SelectDifficult);
                }
               
            }
        }
    }
    /// <summary>
    /// Challenge-mode failure path. After more than AD_BLOCK_DIFFICULT_RESTART replays an ad is
    /// shown first: a video ad if one is ready, else an interstitial, and both end in OnGameOver.
    /// Outside challenge mode this does nothing.
    /// </summary>
    void Ads_Challenge_Mode()
    {
        if(Singleton<GlobalManager>.Instance.IsInfinty)
        {
			if (Singleton<GlobalManager>.Instance.ReplayCount > ConstCollect.AD_BLOCK_DIFFICULT_RESTART)
			{
				if (Singleton<Unity_ads>.Instance.isReadyVideo())
				{
					Singleton<Unity_ads>.Instance.SetDelegate(OnGameOver);
					Singleton<Unity_ads>.Instance.ShowAd_Display();
				}
				else
				{
					Singleton<AdManager>.Instance.SetInterstitialDlegate(OnGameOver);
                    Singleton<AdManager>.Instance.ShowInterstitialAd();
                }
			}
			else
			{
				OnGameOver();
			}
        }

    }
    void CancelUnlockLevel()
    {
        OnClickCancle();
    }

    /// <summary>
    /// Continue paid with a rewarded video. ContinueGame runs only through the ad callbacks.
    /// </summary>
    void OnContinueAD()
    {
        Singleton<Event_Controller>.Instance.Ads_Click_Replay_Challenge();
        continueAD();
    }

    /// <summary>
    /// Gold continue: infinityContinueGold is taken from UserGold and saved before the round
    /// resumes.
    /// </summary>
    void OnContinueGold()
    {
        Singleton<Event_Controller>.Instance.Gold_Click_Replay_Challenge();
        Singleton<GlobalManager>.Instance.UserGold -= Singleton<GlobalManager>.Instance.infinityContinueGold;
        Singleton<GlobalManager>.Instance.SaveData();

        ContinueGame();
    }

    /// <summary>
    /// Uses the Unity_ads rewarded video when it is ready. Otherwise it uses AdManager's, whose
    /// close callback brings back the challenge results.
    /// </summary>
    void continueAD()
    {
        if (Singleton<Unity_ads>.Instance.isReadyRewardVideo())
        {
            Singleton<Unity_ads>.Instance.SetDelegate(ContinueGame);
            Singleton<Unity_ads>.Instance.ShowRewardedAd();
        }
        else
        {
            Singleton<AdManager>.Instance.SetRewardVideoDlegate(ContinueGame);
            Singleton<AdManager>.Instance.SetCloseVideoDlegate(InfResultOn);
            Singleton<AdManager>.Instance.ShowRewardVidieoAd();
        }
    }

    /// <summary>
    /// Replays the current challenge round from its start. Time and boards come fresh from the map
    /// data plus the character abilities, the board is reset to round index roundNum - 1, and the
    /// mission target and label are set back. UseContinue records the continue in GlobalManager.
    /// </summary>
    void ContinueGame()
    {
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY_CHANLLENGE);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY);
        }
        hintCnt = 0;
        gameState = GAME_STATE.NONE;
        gameOverPopup.OnEnablePopup(false);
        // Time is set before ResetTimer and StartTimer so the timer counts down from the full
        // round time.
        timeManager.Time = backBoardManager.GetMapdata.time + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_TIME);
        timeManager.ResetTimer();
        timeManager.StartTimer();

        currBoardCount = backBoardManager.GetMapdata.boardCount + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_BOARD_COUNT);
        boardCountLabel.text = currBoardCount.ToString();
        backBoardManager.ResetBackBoard(OnClickTileEvent, false, roundNum - 1);
        Singleton<GlobalManager>.Instance.UseContinue();
        infModResultPopup.OnEnablePopup(false);

        missionBoard.TargetNum = backBoardManager.GetChangeCount(roundNum - 1);
        missionBoard.SetLabel(0);
    }

    #endregion
    #region BottomUI Delegate
    /// <summary>
    /// Add-time item button. With no items left it pauses the timer and shows a buy prompt leading
    /// to the store or to cancel, which resumes. The item is spent only after AddTimeAction
    /// succeeds.
    /// </summary>
    void OnClickAddTime()
    {
        if (gameState != GAME_STATE.NONE)
        {
            return;
        }

        if (Singleton<GlobalManager>.Instance.GetItemCount(ITEM_KIND.ADD_TIME) <= 0)
        {
            timeManager.PauseTimer();
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "BUY ITEM", "UI_Buy_Item_Confirm", OnClickStore, OnClickCancle);

            return;
        }

        if (AddTimeAction() == false)
        {
            return;
        }
        Singleton<GlobalManager>.Instance.RemovetemCount(ITEM_KIND.ADD_TIME, 1);
        SetItemCountLabel(ITEM_KIND.ADD_TIME);

        Singleton<Event_Controller>.Instance.Use_Item_TimeAdd();
    }

    /// <summary>
    /// Adds a fixed 10 seconds during play. The character skill calls it directly and spends no
    /// item.
    /// </summary>
    bool AddTimeAction()
    {
        if (gameState != GAME_STATE.NONE)
        {
            Debug.Log("Not Play State");
            return false;
        }
        timeManager.AddTime(10);

        return true;
    }

    /// <summary>
    /// Pauses play and opens the no-ads purchase popup. Closing it resumes through OnClickCancle.
    /// </summary>
    void OnClickShowAd()
    {
        if (gameState != GAME_STATE.NONE)
        {
            Debug.Log("Not Play State");
            return;
        }

        timeManager.PauseTimer();
        NoAdPurchasePopup.instance.ShowPopup(OnClickCancle);
    }

    /// <summary>
    /// Opens help only if a HelpPopup instance exists; otherwise the timer keeps running.
    /// </summary>
    void OnClickHelp()
    {
        if (gameState != GAME_STATE.NONE)
        {
            Debug.Log("Not Play State");
            return;
        }

        if (HelpPopup.Instance != null)
        {
            timeManager.PauseTimer();
            HelpPopup.Instance.CloseAction = OnClickCancle;

            HelpPopup.Instance.ShowPopup();
        }
    }

    /// <summary>
    /// Sets state AD before the video. Item buttons then stay blocked while CheckHint still accepts
    /// a hint, which ShowAdUseItem uses as the reward.
    /// </summary>
    void OnShowAD()
    {
        gameState = GAME_STATE.AD;
        if (Singleton<Unity_ads>.Instance.isReadyRewardVideo())
        {
            Singleton<Unity_ads>.Instance.SetDelegate(ShowAdUseItem);
            Singleton<Unity_ads>.Instance.ShowRewardedAd(); 
        }
		else
		{
			Singleton<AdManager>.Instance.SetRewardVideoDlegate(ShowAdUseItem);
			Singleton<AdManager>.Instance.ShowRewardVidieoAd();
		}
        Singleton<Event_Controller>.Instance.Ads_Click_Reward_Normal();

    }

    /// <summary>
    /// Undo item button. The item is spent only if ReturnAction actually undid a move.
    /// </summary>
    void OnClickAddBoadCount()
    {
        if (gameState != GAME_STATE.NONE)
        {
            return;
        }

        if (Singleton<GlobalManager>.Instance.GetItemCount(ITEM_KIND.ADD_BOARD_COUNT) <= 0)
        {
            timeManager.PauseTimer();
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "BUY ITEM", "UI_Buy_Item_Confirm", OnClickStore, OnClickCancle);

            return;
        }
        if (ReturnAction() == false)
        {
            return;
        }
        Singleton<GlobalManager>.Instance.RemovetemCount(ITEM_KIND.ADD_BOARD_COUNT, 1);
        SetItemCountLabel(ITEM_KIND.ADD_BOARD_COUNT);


        Singleton<Event_Controller>.Instance.Use_Item_Revert();
    }

    /// <summary>
    /// Reward for the ad is a free hint. On success play resumes, the ad button is disabled, and a
    /// three-minute cooldown end is shown and saved.
    /// </summary>
    void ShowAdUseItem()
    {
        if (!HintAction())
        {
            return;
        }
        else
        {
            gameState = GAME_STATE.NONE;
            timeManager.StartTimer();
            showADButton.isEnabled = false;
            adItemIcon.enabled = false;
            adTimeLabel.text = "03:00";
            adRewardTime = System.DateTime.Now.AddMinutes(3);
            PlayerPrefs.SetString("InGameAdTimer", CommonUtil.DateTimeToString(adRewardTime));
        }

    }

    /// <summary>
    /// Tests whether a hint is possible in play state. It goes through CheckHint, including its
    /// error popup and pause on failure, but changes no board state.
    /// </summary>
    bool ReturnActionTerm()
    {
        if (gameState != GAME_STATE.NONE)
        {
            Debug.Log("Not Play State");
            return false;
        }

        if (CheckHint() == false)
        {
            return false;
        }

        return true;
    }
    // Undo 기능.
    bool ReturnAction()
    {
        // Undo. It refuses outside play or when backBoardManager has no saved step. Otherwise it
        // returns one board, pops the pelicon count pushed by StartClearEffect, and reloads the
        // previous map through LoadReturnMap.
        if (gameState != GAME_STATE.NONE)
        {
            Debug.Log("Not Play State");
            return false;
        }

        if (backBoardManager.StackCount() <= 0)
        {
            Debug.Log("enough stack");
            return false;
        }

        currBoardCount += 1;
        boardCountLabel.text = currBoardCount.ToString();
		// The label shows boards used over the minimum. For example max 10 and current 7 after the
		// undo, with minimum 5, gives 3/5.
		SetBoardCountLabel(maxBoardCount - currBoardCount, backBoardManager.GetMapdata.minBoardcount);

		// 임시 캐릭터 값 리턴.

		if (changeCharacterStack.Count > 0)
            currChangeCharacter = changeCharacterStack.Pop();

        // With an empty stack currChangeCharacter keeps its current value.
        missionBoard.SetLabel(currChangeCharacter);

        backBoardManager.LoadReturnMap(OnClickTileEvent);


        return true;
    }
    /// <summary>
    /// Hint item button. It spends one item only when HintAction showed a hint, then shows the KEY
    /// guide chat.
    /// </summary>
    void OnClickHint()
    {
        if (gameState != GAME_STATE.NONE)
        {
            return;
        }

        if (Singleton<GlobalManager>.Instance.GetItemCount(ITEM_KIND.HINT_ITEM) <= 0)
        {
            timeManager.PauseTimer();
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "BUY ITEM", "UI_Buy_Item_Confirm", OnClickStore, OnClickCancle);
            return;
        }

        if (HintAction() == false)
        {
            return;
        }

        Singleton<GlobalManager>.Instance.RemovetemCount(ITEM_KIND.HINT_ITEM, 1);
        SetItemCountLabel(ITEM_KIND.HINT_ITEM);

        guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.KEY);

        Singleton<Event_Controller>.Instance.Use_Item_Hint();
    }

    /// <summary>
    /// Shows the hintCnt-th board hint and moves the index on, so repeated hints step through
    /// backBoardManager's hint list.
    /// </summary>
    bool HintAction()
    {
        if (CheckHint())
        {
            backBoardManager.ShowBoardHint2(hintCnt);
            hintCnt++;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shared hint gate. It fails with an error popup and a paused timer when all hints of this
    /// board are used or there are none, and fails silently outside NONE and AD. For example, with
    /// HintCount2() at 3, hints 0, 1 and 2 pass and the fourth call fails.
    /// </summary>
    bool CheckHint()
    {
        int maxCount = backBoardManager.HintCount2();

        if (hintCnt >= maxCount)
        {
            timeManager.PauseTimer();
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_NoHint", OnClickCancle, null);

            return false;
        }

        if (gameState != GAME_STATE.NONE && gameState != GAME_STATE.AD)
        {
            Debug.Log("Not Play State");
            return false;
        }

        if (maxCount <= 0)
        {
            timeManager.PauseTimer();
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_NoHint", OnClickCancle, null);

            return false;
        }
        return true;
    }

    #endregion

    #region Normal Game Functions
    /// <summary>
    /// Every new game comes through here: the first start, a restart, the next stage and the next
    /// difficulty.
    /// </summary>
    void GameStart()
    {
        StartCoroutine("StartGame");
    }

    /// <summary>
    /// Sets up a fresh game. The board and counters are prepared while state is WAIT_START and drag
    /// input is off. After the stage banner (0.2 s, 1 s, then InfoTime) state becomes NONE, input
    /// is on, and the timer starts unless a popup is open. Tutorial steps for early difficulty-0
    /// stages and the opening guide chat follow.
    /// </summary>
    IEnumerator StartGame()
    {
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY_CHANLLENGE);
            if(Singleton<GlobalManager>.Instance.IsRandom == true)
            {
                // Random challenge games shuffle the map data before it is loaded below.
                backBoardManager.shuffleMapData();
            }
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY);
        }
        hintCnt = 0;

        dragBoard.SetCollinderEnable(false);

        backBoardManager.SetEnemySpriteName();
        // Undo history is cleared before LoadMapData so undo cannot return to a board from the
        // previous game.
        backBoardManager.ClearReturnStack();
        backBoardManager.LoadMapData(OnClickTileEvent);
        // effectList is refilled for the new board, and the clear and target effects act on these
        // boards.
        backBoardManager.GetBoardList(PROPERTY_TYPE.ENEMY, ref effectList);
        // Challenge games always start without bought items. GetCharacterItemInfinity then grants
        // the character's items, and CheckItem turns on the buttons with a positive count.
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<GlobalManager>.Instance.ClearItemCount();
            AllItemDisable();
            for (int i = 0; i < itemCountLabel.Length; i++)
            {
                SetItemCountLabel((ITEM_KIND)i);
            }
            // The challenge mission uses round 0's change count; normal stages use the single-map
            // count below.
            missionBoard.TargetNum = backBoardManager.GetChangeCount(0);
            Singleton<GlobalManager>.Instance.GetCharacterItemInfinity();
            CheckItem();
            continuePopup.ADContinueClear();

        }
        else
        {

            missionBoard.TargetNum = backBoardManager.GetChangeCount();
            if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
            {
                // Stages 1-6 of difficulty 0 show a first hint for free, which leaves hintCnt at
                // 1. Stages 1-4 also show the board guide, and stages 1-2 the finger guide.
                if (Singleton<GlobalManager>.Instance.selectStage < 6)
                {
                    if (backBoardManager.HintCount2() <= 0)
                    {
                        timeManager.PauseTimer();
                        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_NoHint", OnClickCancle, null);
                    }

                    // Manual hint
                    backBoardManager.ShowBoardHint2(hintCnt++);

                    if (Singleton<GlobalManager>.Instance.selectStage < 4)
                    {
                        if (backBoardManager.HintCount())
                        {
                            timeManager.PauseTimer();
                            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "ERROR", "UI_Error_NoHint", OnClickCancle, null);
                        }

                        // Guide hint
                        backBoardManager.ShowGuide();

                    }

                    if (Singleton<GlobalManager>.Instance.selectStage < 2)
                    {
                        isGuide = true;
                    }
                    else
                    {
                        isGuide = false;
                    }
                }
            }
            else
            {
                isGuide = false;
            }
        }


        currChangeCharacter = 0;
        missionBoard.SetLabel(currChangeCharacter);

        // Cursor size follows the larger board side; a 5x7 board gives 7.
        dragBoard.SetCursorSize(backBoardManager.width > backBoardManager.height ?
                                backBoardManager.width :
                                backBoardManager.height);

        // WAIT_START keeps the item buttons and pause closed while the banner plays.
        gameState = GAME_STATE.WAIT_START;

        roundNum = 1;
        totalRemainTime = 0;
        topUI.SetLast(backBoardManager.RoundCount);
        topUI.SetRound(roundNum);
        Singleton<TargetInfo>.Instance.SetEndRound(backBoardManager.RoundCount);

        characterSkill.SetCharacterSkillButton(Singleton<GlobalManager>.Instance.GetCharacterSkill());

        // The character abilities add to the map values; for example 8 boards plus an ability of 2
        // gives maxBoardCount 10.
        maxBoardCount = backBoardManager.GetMapdata.boardCount + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_BOARD_COUNT);
        currBoardCount = maxBoardCount;
        boardCountLabel.text = currBoardCount.ToString();

		SetBoardCountLabel(maxBoardCount - currBoardCount, backBoardManager.GetMapdata.minBoardcount);

		timeManager.Time = backBoardManager.GetMapdata.time + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_TIME);

        DisplayTimeLabel(timeManager.Time);

        // The restart bonus is used up once, so later games get the plain map time.
        if (isTimeAddRestart)
        {
            timeManager.Time += AddRestartTime;
            isTimeAddRestart = false;
        }

        itemGuideState = ITEM_GUIDE_STATE.NONE;
        itemGuideOff();
        yield return new WaitForSeconds(0.2f);

        // Challenge banners show the round number; normal banners show the one-based stage number.
        if (Singleton<GlobalManager>.Instance.IsInfinty)
            Singleton<TargetInfo>.Instance.SetStageLabel(roundNum);
        else
            Singleton<TargetInfo>.Instance.SetStageLabel(Singleton<GlobalManager>.Instance.selectStage + 1);

        Singleton<TargetInfo>.Instance.ShowInfo();
        yield return new WaitForSeconds(1f);
        Singleton<TargetInfo>.Instance.DisappearInfo();
        yield return new WaitForSeconds(Singleton<TargetInfo>.Instance.InfoTime());

        dragBoard.SetCollinderEnable(true);

        gameState = GAME_STATE.NONE;
        timeManager.ResetTimer();
        timeManager.SetHintTimer();
        // The timer is left paused while any popup is open, such as a hint error. Closing it
        // through OnClickCancle resumes, since state is NONE by now.
        if (Singleton<PopupManager>.Instance.GetEnableCount() <= 0)
        {
            timeManager.StartTimer();
        }

        changeCharacterStack.Clear();

        // Per-game challenge counters and totals are reset only after the banner.
        Singleton<GlobalManager>.Instance.IntinityCountClear();
        finalGold = 0;
        finalScore = 0;
        totalPelicon = 0;

        if (isGuide)
        {

            // Needs at least one hint cell, since index 0 is read.
            var hintList = backBoardManager.GetHintArray();
            finger.transform.position = hintList[0].transform.position;
            GuideOn(finger.transform.localPosition);
        }

        if (!Singleton<GlobalManager>.Instance.IsInfinty)
        {
            bool hasSpecialChat = false;
            SPECIAL_GUIDECHAT special = SPECIAL_GUIDECHAT.CHAIN;

            if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
            {
                if (Singleton<GlobalManager>.Instance.selectStage < 3)
                {
                    hasSpecialChat = true;
                    // Stages 1-3 of difficulty 0 get the special chat whose enum value equals the
                    // stage number (selectStage + 1), and stage 5 gets KEY. Other normal games
                    // below difficulty 3 get the board's general guide chat.
                    special = (SPECIAL_GUIDECHAT)(Singleton<GlobalManager>.Instance.selectStage + 1);
                }
                if (Singleton<GlobalManager>.Instance.selectStage == 4)
                {
                    hasSpecialChat = true;
                    special = SPECIAL_GUIDECHAT.KEY;
                }
            }

            if (hasSpecialChat)
            {
                guideChat.SetSpecialGuideChat(special);
            }
            else
            {
                if (Singleton<GlobalManager>.Instance.SelectDifficult < 3)
                    guideChat.SetGuideChat(backBoardManager.FindGuideObject());
            }
        }
        coreMng.ClearTargetCheckList();
    }

    /// <summary>
    /// Board callback for each tile event at (width, height). It pauses the timer, resets the hint
    /// timer and starts StartClearEffect, which does all the resolving. correct turns off the
    /// finger guide, and any auto-hint highlight is cleared.
    /// </summary>
    public void OnClickTileEvent(int width, int height, bool correct = false)
    {
        timeManager.PauseTimer();
        timeManager.SetHintTimer();
        StartCoroutine(StartClearEffect(width, height));

        if (correct)
            GuideOff();
        HintCellOff();
    }

    /// <summary>
    /// Final failure handling, reached after any ad. Normal mode shows the game-over popup plus
    /// item suggestions: the hint when boards ran out and add-time when time ran out, and both can
    /// show. Challenge mode offers a continue while continues remain, otherwise it shows the
    /// challenge results.
    /// </summary>
    public void OnGameOver()
    {
        Singleton<LoadingPopup>.Instance.EndLoading();
        itemGuideOff();
        guideChat.OffGuideChat();
        gameState = GAME_STATE.RESULT;
        Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_FAIL);

        Debug.Log("GameOver");
        if (!Singleton<GlobalManager>.Instance.IsInfinty)
        {
            gameOverPopup.ShowPopup();
            if (currBoardCount == 0)
            {
                itemGuide.ShowPopup(Localization.Get("UI_POPUP_ITEM_GUIDE", true), ITEM_KIND.HINT_ITEM, "UI_GUIDE_HINT");
            }
            if (timeManager.RealTime <= 0)
            {
                itemGuide.ShowPopup(Localization.Get("UI_POPUP_ITEM_GUIDE", true), ITEM_KIND.ADD_TIME, "UI_GUIDE_ADD_TIME");
            }

            var stage = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
            if(stage != null)
            {
                Singleton<Event_Controller>.Instance.TimeOut_Normal(Singleton<GlobalManager>.Instance.selectStage, stage.starCount, Singleton<GlobalManager>.Instance.SelectDifficult);
            }
        }
        else
        {
            int count = Singleton<GlobalManager>.Instance.InfinityContinueCount;

            // The remaining-continue line is appended only when infinityContinueLimit is positive.
            string str = string.Format(Localization.Get("POPUP_CONTINUE_LIMITCOUNT", true), count);


            if (count > 0)
            {
                if (Singleton<GlobalManager>.Instance.infinityContinueLimit > 0)
                {
                    continuePopup.ShowPopup("Continue", string.Format(Localization.Get("POPUP_CONTINUE_GOLD", true), Singleton<GlobalManager>.Instance.infinityContinueGold) +
                                            $"\n{str}", OnContinueAD, OnContinueGold);
                }
                else
                {
                    continuePopup.ShowPopup("Continue", string.Format(Localization.Get("POPUP_CONTINUE_GOLD", true), Singleton<GlobalManager>.Instance.infinityContinueGold), OnContinueAD, OnContinueGold);
                }
            }
            else
            {
                // No continues left, so the results are shown directly.
                InfResultOn();
                Singleton<Event_Controller>.Instance.StartChallengeMode_Divide_By_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.SelectDifficult);
            }

            var stage = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
            if(stage != null)
            {
                Singleton<Event_Controller>.Instance.TimeOut_Challenge(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.SelectDifficult);
            }
        }
    }

    /// <summary>
    /// Challenge results as a failure; the rounds cleared count is roundNum - 1.
    /// </summary>
    public void InfResultOn()
    {
        infModResultPopup.ShowPopup(roundNum - 1, finalScore, finalGold, currChangeCharacter, false);
    }


    /// <summary>
    /// Runs when the boards run out. StartCheck plays the 2 s target effect and stops the timer,
    /// then goes to ShowAd_Failed.
    /// </summary>
    public void CheckTarget()
    {
        StartCoroutine(StartCheck());

       
    }

    IEnumerator StartCheck()
    {
        StartCoroutine(StartTargetEffect());
        timeManager.StopTimer();
        yield return new WaitForSeconds(2);
        ShowAd_Failed();
    }

    public void SetMission() // 미션 클리어 셋팅.
    {
    }

    /// <summary>
    /// Stars from the boards used (gap) against the map minimum. A gap of at most min gives 3,
    /// exactly min + 1 gives 2, and min + 2 or more gives 1. For example, with min 4, gap 4 gives
    /// 3, gap 5 gives 2 and gap 6 gives 1.
    /// </summary>
    int GetStarCount()
    {
        int minboard = backBoardManager.GetMapdata.minBoardcount;
        int gaponeboard = minboard + 2;
        int gap = maxBoardCount - currBoardCount;
        int result = 0;


        if (gap <= minboard)
        {
            result = 3;
        }
        else if (gap > minboard && gap < gaponeboard)
        {
            result = 2;
        }
        else if (gap >= gaponeboard)
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Ends the stage using the same star rule as GetStarCount. It stops the timer and plays the
    /// clear effect for that star count; resultEffect was given ShowAd_Success in Awake as its
    /// result callback.
    /// </summary>
    public void OnGameStageClear()
    {
        gameState = GAME_STATE.RESULT;
        timeManager.StopTimer();
        int minboard = backBoardManager.GetMapdata.minBoardcount;
        int gaponeboard = minboard + 2;
        int gap = maxBoardCount - currBoardCount;
        int result = 0;

        if (gap <= minboard)
            result = 3;
        else if (gap > minboard && gap < gaponeboard)
            result = 2;
        else if (gap >= gaponeboard)
            result = 1;
        StartCoroutine(StartClearEffect(result));
    }

    /// <summary>
    /// Lights effectList for effectTime seconds, then hands the star count to resultEffect.
    /// </summary>
    IEnumerator StartClearEffect(int count)
    {
        backBoardManager.EnableClearEffect(true, effectList);
        yield return new WaitForSeconds(effectTime);
        backBoardManager.EnableClearEffect(false, effectList);
        resultEffect.ShowResultEffect(count);
    }

    IEnumerator StartTargetEffect()
    {
        backBoardManager.EnableTargetEffect(true, effectList);
        yield return new WaitForSeconds(2);
        backBoardManager.EnableTargetEffect(false, effectList);
    }

    /// <summary>
    /// Normal mode shows the stage result. Challenge mode shows the totals, with the ChallengeClear
    /// callback only when every round was cleared, that is, when roundNum is past RoundCount.
    /// </summary>
    public void ShowResult()
    {
        Singleton<LoadingPopup>.Instance.EndLoading();
        Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_CLEAR);
        if (!Singleton<GlobalManager>.Instance.IsInfinty)
        {
            resultPopup.ShowPopup(backBoardManager.GetMapdata, totalRemainTime, backBoardManager.GetChangeCount(), backBoardManager.GetDefaultScore(), maxBoardCount - currBoardCount);
        }
        else
        {
            if (roundNum > backBoardManager.RoundCount)
            {
                infModResultPopup.ShowPopup(roundNum - 1, finalScore, finalGold, currChangeCharacter, true, ChallengeClear);
            }
            else
            {
                infModResultPopup.ShowPopup(roundNum - 1, finalScore, finalGold, currChangeCharacter, false);
            }
        }

        var stage = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
        if(stage != null)
        {
            Singleton<Event_Controller>.Instance.Normal4X4_Stage_Clear_Check(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.SelectDifficult , stage.starCount);
        }
        Megacool.Instance.StopRecording();
    }

    void ChallengeClear()
    {
        Singleton<Event_Controller>.Instance.Challenge_LevelClear(Singleton<GlobalManager>.Instance.SelectDifficult);
        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "CLEAR", "UI_Popup_Round_Clear", OnClickCancle, null);
    }

    /// <summary>
    /// Offers every gold-priced, unowned character the player can more than afford, meaning
    /// UserGold strictly above the price. It is skipped while the unlock popup is open.
    /// </summary>
    public void CheckGoldCharacter()
    {
        if (UnlockStorePopup.instance.IsOpen)
        {
            return;
        }

        foreach (var i in Singleton<JsonDataManager>.Instance.characterDic)
        {
            if (Singleton<GlobalManager>.Instance.UserGold > i.Value.character_price &&
                CommonUtil.EnumParse<PRICE_KIND>(i.Value.character_price_type) == PRICE_KIND.GOLD &&
                !Singleton<GlobalManager>.Instance.CharacterOwnership(i.Key))
            {
                UnlockStorePopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, UNLOCK_TYPE.GOLD, i.Key);
            }
        }
    }

    /// <summary>
    /// Result path after a clear that decides whether an interstitial comes before ShowResult.
    /// No-ads owners skip ads. Otherwise an ad shows when the replay count is a positive multiple
    /// of InPlay_Ad_Frequency_Replay, or the one-based stage number is a multiple of
    /// InPlay_Ad_Frequency. For example, with frequency 3, stage index 5 is stage 6, so an ad
    /// appears.
    /// </summary>
    public void ShowAd_Success()
    {

        if(Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            ShowResult();
            return;
        }

        int stageNumber = Singleton<GlobalManager>.Instance.selectStage + 1;

        // In this branch only difficulty 0 skips the two ad tests. The else branch applies them to
        // every difficulty above AD_BLOCK_DIFFICULT.
        if(Singleton<GlobalManager>.Instance.SelectDifficult <= ConstCollect.AD_BLOCK_DIFFICULT)
        {
            if(Singleton<GlobalManager>.Instance.SelectDifficult == 0)
            {
                ShowResult();
            }
            else
            {
                if (replayCount % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency_Replay == 0 && replayCount > 0)
                {
                    Singleton<AdManager>.Instance.SetInterstitialDlegate(ShowResult);
                    Singleton<AdManager>.Instance.ShowInterstitialAd();
                }
                else if (stageNumber % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency == 0)
                {
                    Debug.Log($"Ads : Reward, Stage :{stageNumber}");

                    Singleton<AdManager>.Instance.SetInterstitialDlegate(ShowResult);
                    Singleton<AdManager>.Instance.ShowInterstitialAd();
                }
                else
                {
                    Debug.Log("No Ads");
                    ShowResult();
                }
            }
        }
        else
        {
            if (replayCount % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency_Replay == 0 && replayCount > 0)
            {
                Singleton<AdManager>.Instance.SetInterstitialDlegate(ShowResult);
                Singleton<AdManager>.Instance.ShowInterstitialAd();
            }
            else if (stageNumber % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency == 0)
            {
                Debug.Log($"Ads : Reward, Stage :{stageNumber}");

                Singleton<AdManager>.Instance.SetInterstitialDlegate(ShowResult);
                Singleton<AdManager>.Instance.ShowInterstitialAd();
            }
            else
            {
                Debug.Log("No Ads");
                ShowResult();
            }
        }
    }
    /// <summary>
    /// Failure path for timer expiry and for CheckTarget. It sets RESULT first so input stops, then
    /// mirrors ShowAd_Success with OnGameOver as the end. Challenge mode goes through
    /// Ads_Challenge_Mode; normal mode uses the replay and stage-frequency tests.
    /// </summary>
    public void ShowAd_Failed()
    {
        gameState = GAME_STATE.RESULT;

        if(Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            OnGameOver();
            return;
        }

        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Ads_Challenge_Mode();
        }
        else
        {
            int stageNumber = Singleton<GlobalManager>.Instance.selectStage + 1;
            if (Singleton<GlobalManager>.Instance.SelectDifficult <= ConstCollect.AD_BLOCK_DIFFICULT)
            {
                if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
                {
                    OnGameOver();
                }
                else
                { 
                    if (replayCount % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency_Replay == 0 && replayCount > 0)
                    {
                        Singleton<AdManager>.Instance.SetInterstitialDlegate(OnGameOver);
                        Singleton<AdManager>.Instance.ShowInterstitialAd();
                    }
                    else if (stageNumber % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency == 0)
                    {
                        Debug.Log($"Ads : Reward, Stage :{stageNumber}");

                        Singleton<AdManager>.Instance.SetInterstitialDlegate(OnGameOver);
                        Singleton<AdManager>.Instance.ShowInterstitialAd();
                    }
                    else
                    {
                        Debug.Log("No Ads");
                        OnGameOver();
                    }
                }
            }
            else
            {
                if (replayCount % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency_Replay == 0 && replayCount > 0)
                {
                    Singleton<AdManager>.Instance.SetInterstitialDlegate(OnGameOver);
                    Singleton<AdManager>.Instance.ShowInterstitialAd();
                }
                else if (stageNumber % Singleton<RemoteConfig>.Instance.InPlay_Ad_Frequency == 0)
                {
                    Debug.Log($"Ads : Reward, Stage :{stageNumber}");

                    Singleton<AdManager>.Instance.SetInterstitialDlegate(OnGameOver);
                    Singleton<AdManager>.Instance.ShowInterstitialAd();
                }
                else
                {
                    Debug.Log("No Ads");
                    OnGameOver();
                }
            }
        }
    }

	/// <summary>
	/// The currBoardCount parameter here is the number of boards used, not remaining; callers pass
	/// maxBoardCount - currBoardCount.
	/// </summary>
	public void SetBoardCountLabel(int currBoardCount, int minBoardCount)
	{
		minBoardCountLabel.text = string.Format("{0}/{1}", currBoardCount, minBoardCount);
	}


	/// <summary>
	/// Resolves one tile event. It spends a board, saves the pelicon count for undo, and checks the
	/// tile at (width, height), then each chained cell CoreManager queued, one at a time.
	/// Afterwards it clears the targets and returns state to NONE. Then all enemies gone ends the
	/// round, no boards left goes to CheckTarget, and otherwise the timer resumes.
	/// </summary>
	IEnumerator StartClearEffect(int width, int height)
    {
        Megacool.Instance.StartRecording();
        currBoardCount -= 1;
        SetBoardCountLabel(maxBoardCount - currBoardCount, backBoardManager.GetMapdata.minBoardcount);
        boardCountLabel.text = currBoardCount.ToString();

        timeManager.PauseTimer();
        changeCharacterStack.Push(currChangeCharacter);

        // yield return StartCoroutine waits for each inspection to finish, so chained captures
        // play strictly in order.
        yield return StartCoroutine(InspectionCellEffect(width, height));

        // The first three stages of difficulty 0 point out chains when any were queued.
        if (coreMng.GetQueueCount() > 0 && Singleton<GlobalManager>.Instance.SelectDifficult == 0 && Singleton<GlobalManager>.Instance.selectStage < 3)
        {
            guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.CHAIN);
        }

        // Cells queued during this loop are processed as well, until the queue is empty.
        while (coreMng.GetQueueCount() != 0)
        {
            GenerateBackBoard board = coreMng.GetDequeueCell();
            yield return StartCoroutine(InspectionCellEffect(board.Width, board.Height));
        }

        coreMng.ClearTargetCheckList();
        backBoardManager.ClearStartTarget();

        gameState = GAME_STATE.NONE;
        Megacool.Instance.StopRecording();

        // Clear is tested before running out, so capturing the last enemy with the last board
        // still wins.
        if (backBoardManager.GameClear())
        {
            OnGameClear();
            yield break;
        }

        if (currBoardCount == 0)
        {
            gameState = GAME_STATE.RESULT;
            CheckTarget();
            yield break;
        }
        // Once the used count reaches the three-star minimum, the undo button is suggested.
        if (maxBoardCount - currBoardCount >= backBoardManager.GetMapdata.minBoardcount)
        {
            setItemGuide(ITEM_GUIDE_STATE.ADD_BOARD_COUNT, true);
        }

        timeManager.ResumeTimer();
        Megacool.Instance.StopRecording();

    }

    void openChancePanel()
    {
        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "CHANCE", "UI_AD_Add_Confirm", OnChanceAdd, OnClickCancle);
    }

    void OnChanceAdd()
    {
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY_CHANLLENGE);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_PLAY);
        }

        if (Singleton<Unity_ads>.Instance.isReadyRewardVideo())
        {
            Singleton<Unity_ads>.Instance.SetDelegate(GetOneChance);
            Singleton<Unity_ads>.Instance.ShowRewardedAd();
        }
		else
		{
			Singleton<AdManager>.Instance.SetRewardVideoDlegate(GetOneChance);
			Singleton<AdManager>.Instance.ShowRewardVidieoAd();
		}

    }

    /// <summary>
    /// Reward for the chance ad: 10 more seconds and one more board. Max and current both grow, so
    /// the used count and the stars stay the same.
    /// </summary>
    void GetOneChance()
    {
        gameState = GAME_STATE.NONE;
        gameOverPopup.OnEnablePopup(false);
        timeManager.AddTime(10);
        timeManager.StartTimer();

        currBoardCount += 1;
        maxBoardCount += 1;

        boardCountLabel.text = currBoardCount.ToString();
    }

    /// <summary>
    /// Round cleared. It scores the round, adds the leftover time, and either ends the stage after
    /// the last round or prepares the next one. roundNum is raised first, so after clearing round 5
    /// it is 6.
    /// </summary>
    void OnGameClear()
    {
        itemGuideState = ITEM_GUIDE_STATE.NONE;
        itemGuideOff();
        roundNum += 1;
        hintCnt = 0;
        // CalcScore must run before the next round resets maxBoardCount, currBoardCount and the
        // timer, because it reads them.
        CalcScore();
        SumRemainTime(timeManager.GetRearTIme);

        if (roundNum > backBoardManager.RoundCount)
        {
            OnGameStageClear();

        }
        else
        {
            timeManager.StopTimer();

            // A bonus item roll happens after every fifth cleared round (rounds 5, 10, ...), using
            // the challenge thresholds. When the roll misses every band, no item is given and the
            // next round is set up as after any other round.
            if ((roundNum - 1) % 5 == 0 && (roundNum - 1) != 0)
            {
                // Roll from 1 to 1000 against the challenge thresholds; with 600/300/0 a roll of
                // 450 gives ADD_TIME.
                int roll = UnityEngine.Random.Range(1, 1001);

                if (roll > rewardChallengeHint)
                    rewardKind = ITEM_KIND.HINT_ITEM;
                else if (roll > rewardChallengeTimer)
                    rewardKind = ITEM_KIND.ADD_TIME;
                else if (roll > rewardChallengeAddBoard)
                    rewardKind = ITEM_KIND.ADD_BOARD_COUNT;
                else
                {
                    Invoke("SetNextRound", 1);
                    return;
                }
                Singleton<GlobalManager>.Instance.AddItemCount(rewardKind, 1);

                // REWARD blocks input while the fly-in plays. rewardOK then adds the item and
                // calls SetNextRound.
                gameState = GAME_STATE.REWARD;

                PlayRewardEffect(rewardKind);
            }
            else
            {
                // The next round is set up one second later through Invoke by method name.
                Invoke("SetNextRound", 1);
            }
        }
    }

    /// <summary>
    /// Loads round roundNum - 1 (zero-based) and resets boards, time, the mission and the undo
    /// stack from its map data. startRound then shows the banner and starts play.
    /// </summary>
    void SetNextRound()
    {
        missionBoard.TargetNum = backBoardManager.GetChangeCount(roundNum - 1);
        missionBoard.SetLabel(0);
        topUI.SetRound(roundNum);
        backBoardManager.ResetBackBoard(OnClickTileEvent, false, roundNum - 1);
        backBoardManager.GetBoardList(PROPERTY_TYPE.ENEMY, ref effectList);
        dragBoard.SetCursorSize(backBoardManager.width > backBoardManager.height ?
                                      backBoardManager.width :
                                      backBoardManager.height);
        maxBoardCount = backBoardManager.GetMapdata.boardCount + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_BOARD_COUNT);
        currBoardCount = maxBoardCount;
        boardCountLabel.text = currBoardCount.ToString();
        timeManager.Time = backBoardManager.GetMapdata.time + Singleton<GlobalManager>.Instance.GetCharacterAbillity(ITEM_KIND.ADD_TIME);
        timeManager.ResetTimer();
        DisplayTimeLabel(timeManager.Time);
        changeCharacterStack.Clear();
        StartCoroutine("startRound");
        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<Event_Controller>.Instance.StartChallengeMode_Stage(roundNum, Singleton<GlobalManager>.Instance.SelectDifficult);
            Singleton<Event_Controller>.Instance.StartChallengeMode_Divide_By_Stage(roundNum, Singleton<GlobalManager>.Instance.SelectDifficult);
        }

        coreMng.ClearTargetCheckList();
    }
    /// <summary>
    /// Round banner, matching the end of StartGame. State is WAIT_START during the banner tweens
    /// and info, then NONE with drag input on, and the timer starts unless a popup is open.
    /// </summary>
    IEnumerator startRound()
    {
        gameState = GAME_STATE.WAIT_START;
        Singleton<TargetInfo>.Instance.SetStageLabel(roundNum);

        for (int i = 0; i < startTweener.Length; i++)
        {
            startTweener[i].ResetToBeginning();
            startTweener[i].PlayForward();
        }
        Singleton<TargetInfo>.Instance.ShowInfo();
        yield return new WaitForSeconds(1);
        Singleton<TargetInfo>.Instance.DisappearInfo();
        yield return new WaitForSeconds(Singleton<TargetInfo>.Instance.InfoTime());

        dragBoard.SetCollinderEnable(true);

        gameState = GAME_STATE.NONE;
        timeManager.ResetTimer();
        timeManager.SetHintTimer();
        if (Singleton<PopupManager>.Instance.GetEnableCount() <= 0)
        {
            timeManager.StartTimer();
        }
    }

    /// <summary>
    /// Checks the four directions from the tile, in enum order from HORIZONATAL to DIAGONAL_2. For
    /// each direction with captures, state is EFFECT while GainCellEffect plays; the tile is marked
    /// MINE_READY if a later direction can still capture, and 0.4 s passes. Finally a tile that
    /// ended as MINE is shown as a plain MINE.
    /// </summary>
    IEnumerator InspectionCellEffect(int _width, int _height)
    {
        for (DIRECTION_TYPE i = DIRECTION_TYPE.HORIZONATAL; i <= DIRECTION_TYPE.DIAGONAL_2; ++i)
        {
            // PropertyType fills CoreManager's gain and target lists for this direction;
            // GetListCount() > 0 means something was captured.
            coreMng.PropertyType(_width, _height, PROPERTY_TYPE.MINE, i, backBoardManager.backBoard, backBoardManager.width, backBoardManager.height);
            backBoardManager.GetBoard(_width, _height).SetStartTarget(false);
            if (coreMng.GetListCount() > 0)
            {
                gameState = GAME_STATE.EFFECT;
                yield return GainCellEffect(i, coreMng.GetGainCellArray(), coreMng.GetTargetCell());
                for (DIRECTION_TYPE j = i + 1; j <= DIRECTION_TYPE.DIAGONAL_2; ++j)
                {
                    if (coreMng.CheckTarget(_width, _height, PROPERTY_TYPE.MINE, j, backBoardManager.backBoard, backBoardManager.width, backBoardManager.height))
                    {
                        backBoardManager.GetBoard(_width, _height).SetBackBoard(BACK_BOARD_TYPE.MINE_READY);
                    }
                }
                yield return new WaitForSeconds(0.4f);
            }
        }
        if (backBoardManager.GetBoard(_width, _height).CurrType == PROPERTY_TYPE.MINE)
        {
            backBoardManager.GetBoard(_width, _height).SetStartTarget(false);
            backBoardManager.GetBoard(_width, _height).SetBackBoard(BACK_BOARD_TYPE.MINE);
        }

        yield return null;
    }

    /// <summary>
    /// Plays one capture. It adds the pelicons among the captured cells to currChangeCharacter,
    /// flashes the capturing line, spawns the direction's effect at the second target cell and
    /// converts the captured cells. It then marks converted cells that can capture again as
    /// MINE_READY, and clears CoreManager's lists so the next direction starts empty.
    /// </summary>
    protected IEnumerator GainCellEffect(DIRECTION_TYPE type, GenerateBackBoard[] board, GenerateBackBoard[] tagetBoard)
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.SUMMON);

        // Counts only captured cells that carry a pelicon.
        int peliconCount = 0;
        foreach (var i in board)
        {
            if (i.IsGetPeli())
                peliconCount++;
        }
        // For example, four captured cells with two pelicons raise currChangeCharacter by 2.
        currChangeCharacter += peliconCount;

        foreach (var i in tagetBoard)
        {
            i.SetBackBoard(BACK_BOARD_TYPE.MINE_EFFECT);
        }
        yield return new WaitForSeconds(0.5f);
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.COMBO);
        string effectStr = string.Empty;
        // Diagonals use the CROSS and CROSS_R prefabs; straight lines use the enum name.
        switch (type)
        {
            case DIRECTION_TYPE.VERTICAL:
                effectStr = string.Format(EFFECT_NAME, type.ToString());
                break;
            case DIRECTION_TYPE.HORIZONATAL:
                effectStr = string.Format(EFFECT_NAME, type.ToString());
                break;
            case DIRECTION_TYPE.DIAGONAL_1:
                effectStr = string.Format(EFFECT_NAME, "CROSS");
                break;
            case DIRECTION_TYPE.DIAGONAL_2:
                effectStr = string.Format(EFFECT_NAME, "CROSS_R");
                break;
        }
        // Resources.Load returns null for a missing prefab, and Instantiate then throws.
        GameObject effectObj = Instantiate(Resources.Load(effectStr)) as GameObject;
        effectObj.transform.parent = effectPanel.transform;
        // Scaled to the board size; BoardSize 1.5 gives a scale of 1.2.
        effectObj.transform.localScale = Vector3.one * 0.8f * backBoardManager.BoardSize;
        // Needs at least two target cells, since index 1 is read.
        effectObj.transform.localPosition = tagetBoard[1].transform.localPosition;
        yield return new WaitForSeconds(0.5f);
        foreach (var i in board)
        {
            i.SetBackBoard(BACK_BOARD_TYPE.ENEMY_EFFECT);
        }
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CHANGE);

        yield return new WaitForSeconds(0.5f);


        foreach (var i in tagetBoard)
        {
            i.SetBackBoard(BACK_BOARD_TYPE.MINE);
        }
        bool isGetPeli = false;
        foreach (var i in board)
        {
            if (i.IsGetPeli())
            {
                isGetPeli = true;

                i.OnAddPeliconEffect();
                Singleton<TargetEffectManager>.Instance.SetEffect(i.transform);

            }

            i.SetChange();


        }
        if(isGetPeli == true)
        {
			Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.EFFECT_TARGET);
		}


        // Each converted cell is checked in all four directions for a capture it could now make.
        foreach (var i in board)
        {
            for (DIRECTION_TYPE j = DIRECTION_TYPE.HORIZONATAL; j <= DIRECTION_TYPE.DIAGONAL_2; ++j)
            {
                if (coreMng.CheckTarget(i.Width, i.Height, PROPERTY_TYPE.MINE, j, backBoardManager.backBoard, backBoardManager.width, backBoardManager.height))
                {
                    i.SetBackBoard(BACK_BOARD_TYPE.MINE_READY);
                }
            }
        }

        Destroy(effectObj);
        coreMng.ClearTargetList();
        coreMng.ResetGainCellList();

        yield return null;
    }


    /// <summary>
    /// Timer callback with the remaining time. Besides the label it suggests items: the hint button
    /// after more than 10 s spent, and add-time with under 10 s left. Challenge games with no
    /// add-time item skip both. Because of setItemGuide's ordering, a hint suggestion, once shown,
    /// blocks the add-time one; for example Time 60 with 49 left already triggers it.
    /// </summary>
    public void DisplayTimeLabel(float time)
    {
        topUI.DisplayTimeLabel(time, timeManager.Time);

        if (Singleton<GlobalManager>.Instance.IsInfinty && Singleton<GlobalManager>.Instance.GetItemCount(ITEM_KIND.ADD_TIME) <= 0)
        {
            return;
        }
        if (timeManager.Time - time > 10)
        {
            setItemGuide(ITEM_GUIDE_STATE.HINT_ITEM, true);
        }
        if (time < 10)
        {
            setItemGuide(ITEM_GUIDE_STATE.ADD_TIME, true);

        }
    }

    public void SumRemainTime(int time) // 남은시간 합산.
    {
        totalRemainTime += time;
    }

    /// <summary>
    /// Shows the stored count. In challenge mode an empty item's button is turned off; a positive
    /// count does not turn it back on here, AddItem and CheckItem do that.
    /// </summary>
    public void SetItemCountLabel(ITEM_KIND kind)
    {
        itemCountLabel[(int)kind].text = Singleton<GlobalManager>.Instance.GetItemCount(kind).ToString();

        if (Singleton<GlobalManager>.Instance.GetItemCount(kind) <= 0 && Singleton<GlobalManager>.Instance.IsInfinty)
        {
            buttonEnable(buttons[(int)kind], false);
        }
    }
    #endregion

    #region Character
    protected GAME_STATE GetState()
    {
        return gameState;
    }

    #endregion
    /// <summary>
    /// Escape goes to PopupManager first. Only when it reports nothing was handled does the game
    /// pause and open the pause popup.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Singleton<PopupManager>.Instance.EscapeFuncion())
                return;

            timeManager.PauseTimer();
            pausePopup.ShowPopup();
        }
    }

    #region PopupDelegate
    void OnClickExitConfirm()
    {
        Application.Quit();
    }
    /// <summary>
    /// Restores the state saved by OnClickStore, refreshes every item label with any purchases, and
    /// resumes the timer only when play was running.
    /// </summary>
    void StoreCloseAction()
    {
        gameState = stateBeforeStore;
        for (int i = 0; i < itemCountLabel.Length; i++)
        {
            SetItemCountLabel((ITEM_KIND)i);
        }

        if (gameState == GAME_STATE.NONE)
        {
            timeManager.ResumeTimer();
        }
    }

    void OnClickCancle()
    {
        //옵션에서 넘어왔을 경우 처리
        if (gameState == GAME_STATE.NONE)
        {
            timeManager.ResumeTimer();
        }

    }
    void OnClickPauseButton(GameObject go)
    {
        if (gameState != GAME_STATE.NONE)
        {
            return;
        }

        timeManager.PauseTimer();
        pausePopup.ShowPopup();
    }
    #endregion
    /// <summary>
    /// Adds one round's score and gold to the challenge totals. Score is remaining time / map time
    /// × min / used × the default score; 30 of 60 s, min 3, used 4 and default 1000 gives 375. Gold
    /// is (new pelicons + remaining time × 0.25) × min / used × stars; 6 new pelicons, 30 s, 3/4
    /// and 2 stars give (6 + 7.5) × 0.75 × 2 = 20.25, cast to 20.
    /// </summary>
    void CalcScore()
    {
        MapData mapData = backBoardManager.GetMapdata;
        int minboard = backBoardManager.GetMapdata.minBoardcount;
        int gaponeboard = minboard + 2;
        int gap = maxBoardCount - currBoardCount;
        int rearTime = timeManager.GetRearTIme;
        int starScore = 0;

        if (gap <= minboard)
            starScore = 3;
        else if (gap > minboard && gap < gaponeboard)
            starScore = 2;
        else if (gap >= gaponeboard)
            starScore = 1;

        float scorecal = ((float) rearTime / (float) mapData.time) * ((float) minboard / (float) gap) * backBoardManager.GetDefaultScore();

        int score = (int)scorecal;
        int gold = (int)((currChangeCharacter - totalPelicon + (rearTime * 0.25f)) * ((float)minboard / (float)gap) * starScore);
        totalPelicon = currChangeCharacter;
        finalGold += gold;
        finalScore += score;
    }

    /// <summary>
    /// Turns off all four bottom buttons and hides the balloon. Challenge games use it before their
    /// items are granted.
    /// </summary>
    public void AllItemDisable()
    {
        buttonEnable(hintButton, false);
        buttonEnable(addTimeButton, false);
        buttonEnable(boardCountButton, false);
        buttonEnable(showADButton, false);
        ballon.SetActive(false);
    }

    public void buttonEnable(UIButton button, bool enable)
    {
        button.isEnabled = enable;
    }
    /// <summary>
    /// Shows a granted item: it updates the item's label, enables its button and plays the particle
    /// at that button.
    /// </summary>
    public void AddItem(ITEM_KIND kind)
    {
        itemCountLabel[(int)kind].text = Singleton<GlobalManager>.Instance.GetItemCount(kind).ToString();
        buttons[(int)kind].isEnabled = true;

        addItemParticle.transform.localPosition = buttons[(int)kind].transform.localPosition;
        addItemParticle.Play();

        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.REWARD_ITEM);
    }

    /// <summary>
    /// Enables the buttons with a positive count; buttons with zero are left as they are.
    /// </summary>
    public void CheckItem()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (Singleton<GlobalManager>.Instance.GetItemCount((ITEM_KIND)i) > 0)
            {
                itemCountLabel[i].text = Singleton<GlobalManager>.Instance.GetItemCount((ITEM_KIND)i).ToString();
                buttons[i].isEnabled = true;
            }

        }
    }
    /// <summary>
    /// The ITEM_KIND value is cast straight to EVENT_ITEM_TYPE, so the two enums must share
    /// numbering.
    /// </summary>
    public void PlayRewardEffect(ITEM_KIND kind, int itemCount = 1)
    {
        rewardManager.EnableEffect((EVENT_ITEM_TYPE)kind, itemCount, rewardOK);
    }

    /// <summary>
    /// End of the item fly-in. Challenge mode moves on to the next round. Normal mode unlocks
    /// pelicons, shows the result popup's buttons and offers affordable characters.
    /// </summary>
    public void rewardOK()
    {

        AddItem(rewardKind);
        rewardKind = ITEM_KIND.NONE;

        if (Singleton<GlobalManager>.Instance.IsInfinty)
            SetNextRound();
        else
        {
            Singleton<GlobalManager>.Instance.UnlockPelicon();
            resultPopup.EnableBottom(true);
            CheckGoldCharacter();
        }


    }

    /// <summary>
    /// End of a reward-controller or share effect. It shows rewardKind and runs the same pelicon
    /// unlock and character offer as normal-mode rewardOK.
    /// </summary>
    public void AddReward()
    {
        AddItem(rewardKind);
        rewardKind = ITEM_KIND.NONE;
		Singleton<GlobalManager>.Instance.UnlockPelicon();
		CheckGoldCharacter();
	}

    /// <summary>
    /// Sets the finger tween target to vec, which StartGame takes from the first hint cell's local
    /// position.
    /// </summary>
    public void GuideOn(Vector3 vec)
    {
        finger.gameObject.SetActive(true);
        fingerTween.enabled = true;
        fingerTween.to = vec;
        MoveGuide();
    }

    public void ClickGuide()
    {
        fingerTween.ResetToBeginning();
        fingerTween.enabled = false;
    }
    public void MoveGuide()
    {
        fingerTween.PlayForward();
        fingerTween.ResetToBeginning();
    }
    public void GuideOff()
    {
        finger.gameObject.SetActive(false);
        fingerTween.enabled = false;
    }

    /// <summary>
    /// Stage-clear roll on the stage thresholds. The item is added to the count now, and GetReward
    /// later only plays the effect. With 800/500/0 a roll of 650 gives ADD_TIME; a roll under every
    /// band adds nothing and leaves rewardKind as it was.
    /// </summary>
    public void SetReward()
    {
        int roll = UnityEngine.Random.Range(1, 1001);

        if (roll > rewardStageHint)
            rewardKind = ITEM_KIND.HINT_ITEM;
        else if (roll > rewardStageTimer)
            rewardKind = ITEM_KIND.ADD_TIME;
        else if (roll > rewardStageAddBoard)
            rewardKind = ITEM_KIND.ADD_BOARD_COUNT;
        else
        {
            return;
        }
        Singleton<GlobalManager>.Instance.AddItemCount(rewardKind, 1);
    }

    public void GetReward()
    {
        PlayRewardEffect(rewardKind);
    }

    /// <summary>
    /// Pulses one item button and shows its guide chat for 3 s, only during play and only for a
    /// later level than the last guide shown. For example, after ADD_TIME, ADD_BOARD_COUNT is
    /// ignored but HINT_ITEM still shows. The pending off call is cancelled so the new pulse gets
    /// its full 3 s.
    /// </summary>
    void setItemGuide(ITEM_GUIDE_STATE state, bool onoff)
    {
        if (gameState != GAME_STATE.NONE)
        {
            return;
        }

        if (itemGuideState >= state)
            return;

        CancelInvoke("itemGuideOff");
        itemGuideState = state;
        UIButton btn;
        switch (state)
        {
            case ITEM_GUIDE_STATE.ADD_BOARD_COUNT:
                btn = boardCountButton;
                guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.ITEM_UNDO);
                break;
            case ITEM_GUIDE_STATE.ADD_TIME:
                btn = addTimeButton;
                guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.ITEM_TIME);
                break;
            case ITEM_GUIDE_STATE.HINT_ITEM:
                btn = hintButton;
                guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.ITEM_HINT);
                break;
            default:
                btn = null;
                break;
        }
        if (btn != null)
        {
            itemGuideOff();
            itemPingpong(btn, onoff);
            Invoke("itemGuideOff", 3);
        }
    }

    /// <summary>
    /// PlayForward followed by ResetToBeginning restarts the tween, and the enabled flag decides
    /// whether it keeps running.
    /// </summary>
    void itemPingpong(UIButton btn, bool onoff)
    {
        UITweener pingPong = btn.GetComponent<UITweener>();
        pingPong.PlayForward();
        pingPong.ResetToBeginning();
        pingPong.enabled = onoff;
    }
    void itemGuideOff()
    {
        itemPingpong(hintButton, false);
        itemPingpong(addTimeButton, false);
        itemPingpong(boardCountButton, false);
    }

    /// <summary>
    /// Run by the result popup. With fewer than three stars under the same gap rule, it suggests
    /// the undo item and plays the restart effect.
    /// </summary>
    void ItemGuidePopup()
    {
        int minboard = backBoardManager.GetMapdata.minBoardcount;
        int gaponeboard = minboard + 2;
        int gap = maxBoardCount - currBoardCount;
        int starScore = 0;

        if (gap <= minboard)
            starScore = 3;
        else if (gap > minboard && gap < gaponeboard)
            starScore = 2;
        else if (gap >= gaponeboard)
            starScore = 1;

        if (starScore < 3) //3성 말고 2,1성일때 ,0성 없으니까..
        {
            itemGuide.ShowPopup(Localization.Get("UI_POPUP_ITEM_GUIDE", true), ITEM_KIND.ADD_BOARD_COUNT, "ITEM_GUIDE_ADD_BOARD");
            resultPopup.PlayRestartEffect();
        }
    }
    /// <summary>
    /// On resume, a pending review return goes to OnClickNext, and a pending share pays 2 undo
    /// items while shareCount lasts. Otherwise, during play, the game pauses and opens the pause
    /// popup.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
			if (isReview == true)
			{
				isReview = false;
				OnClickNext();
				return;
			}

			if (Singleton<GlobalManager>.Instance.isClickShare == true)
            {
                // Each rewarded share uses up one of shareCount, and the share offer is hidden
                // once none remain. isClickShare is cleared either way, so one share pays at most
                // once.
                if (Singleton<GlobalManager>.Instance.shareCount > 0)
                {
                    Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.ADD_BOARD_COUNT, 2);
                    Singleton<GlobalManager>.Instance.SaveData();
                    rewardKind = ITEM_KIND.ADD_BOARD_COUNT;

                    rewardManager.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN, 2, AddReward);
                    Singleton<GlobalManager>.Instance.shareCount -= 1;
                    PlayerPrefs.SetInt("NowShareCount", Singleton<GlobalManager>.Instance.shareCount);

                    if (Singleton<GlobalManager>.Instance.shareCount <= 0)
                    {
                        resultPopup.OffShareReward();
                    }
                }
                Singleton<GlobalManager>.Instance.isClickShare = false;
            }


            if (gameState != GAME_STATE.NONE)
            {
                return;
            }

            timeManager.PauseTimer();
            pausePopup.ShowPopup();
        }
    }

    public void ChangeMissionCount()
    {
        missionBoard.ChangeLabelCount();
    }

    /// <summary>
    /// After the final-stage reward popup, offers the next difficulty through MoveNext or the
    /// lobby; with no next difficulty found it goes home.
    /// </summary>
    public void NextLevelGuide()
    {
        foreach (var i in Singleton<JsonDataManager>.Instance.difficultDic)
        {
            if (i.Value.difficult_id > Singleton<GlobalManager>.Instance.SelectDifficult && i.Value.difficult_id < Singleton<GlobalManager>.Instance.infinityLevelID)
            {
                nextLevelInfo = i.Value;
                break;
            }
        }

        if (nextLevelInfo != null)
        {
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "Next", string.Format(Localization.Get("UI_Next_Level_Open", true), Localization.Get(nextLevelInfo.difficult_name, true)), MoveNext, OnClickHome);
        }
        else
        {
            Debug.LogError("nextLevelInfo null");
            OnClickHome();
        }
    }

    /// <summary>
    /// Switches to the next difficulty in place. It loads that difficulty's chapter data, selects
    /// stage 0 of chapter 1, and sets maxStage to its maximum stars divided by 3, so 60 stars give
    /// 20 stages. Then it starts a new game.
    /// </summary>
    public void MoveNext()
    {
        Singleton<JsonDataManager>.Instance.LoadChapterData(nextLevelInfo.difficult_fileName);
        Singleton<GlobalManager>.Instance.SelectDifficult = nextLevelInfo.difficult_id;
        Singleton<GlobalManager>.Instance.DifficultLoadStage(Singleton<GlobalManager>.Instance.SelectDifficult.ToString());

        Singleton<GlobalManager>.Instance.selectStage = 0;
        Singleton<GlobalManager>.Instance.selectChapter = 1;
        Singleton<GlobalManager>.Instance.maxStage = Singleton<GlobalManager>.Instance.MaxStar(nextLevelInfo.difficult_fileName) / 3;
        resultPopup.OnEnablePopup(false);
        backBoardManager.ResetBackBoard(OnClickTileEvent);
        GameStart();

        if (Singleton<GlobalManager>.Instance.IsInfinty)
        {
            Singleton<Event_Controller>.Instance.StartChallengeMode_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.SelectDifficult);
        }
        else
        {
            var stageInfo = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
            if(stageInfo != null)
            {
                Singleton<Event_Controller>.Instance.StartNormalMode_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.selectChapter, stageInfo.starCount, Singleton<GlobalManager>.Instance.SelectDifficult);
                Singleton<Event_Controller>.Instance.StartNormalMode_Divide_By_Stage(Singleton<GlobalManager>.Instance.selectStage, Singleton<GlobalManager>.Instance.selectChapter, stageInfo.starCount, Singleton<GlobalManager>.Instance.SelectDifficult);
            }
        }
    }

    /// <summary>
    /// Same unlock bookkeeping as OnClickHome, but play continues instead of leaving. After saving,
    /// it goes to LoadNextLevel if this was the difficulty's last stage; otherwise it offers the
    /// unlocked difficulty, with MoveNext or LoadNextLevel as the choices.
    /// </summary>
    public void NextUnlockLevel()
    {
        var difficultData = Singleton<JsonDataManager>.Instance.difficultDic[Singleton<GlobalManager>.Instance.SelectDifficult];

        if (Singleton<GlobalManager>.Instance.selectStage + 1 < difficultData.difficult_next_unlock)
        {
            LoadNextLevel();
            return;
        }

        if (difficultData.difficult_id == 5)
        {
            LoadNextLevel();
            return;
        }

        if (((difficultData.difficult_level == 1) ?
            (Singleton<GlobalManager>.Instance.SaveCloudData.levelState / 10 == difficultData.difficult_id) :
            (Singleton<GlobalManager>.Instance.SaveCloudData.levelState % 10 == difficultData.difficult_id)) &&
            Singleton<GlobalManager>.Instance.SaveCloudData.levelState < 130)
        {
            
            foreach (var i in Singleton<JsonDataManager>.Instance.difficultDic)
            {
                if (i.Value.difficult_id > Singleton<GlobalManager>.Instance.SelectDifficult && i.Value.difficult_id < Singleton<GlobalManager>.Instance.infinityLevelID)
                {
                    nextLevelInfo = i.Value;
                    break;
                }
            }

            if (nextLevelInfo != null)
            {
                if (nextLevelInfo.difficult_level == 0)
                {
                    Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 1;
                    if(difficultData.difficult_id == 2)
                        Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 1;
                }
                else if (nextLevelInfo.difficult_level == 1)
                {
                    Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 10;
                }
                if(nextLevelInfo.difficult_id == 20)
                {
                    Singleton<GlobalManager>.Instance.SaveCloudData.levelState = 130;
                }
                if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
                    Singleton<GlobalManager>.Instance.SaveCloudData.levelState += 80;

                SecurityPlayerPrefs.SetInt("LevelClearState", Singleton<GlobalManager>.Instance.SaveCloudData.levelState);
                Singleton<GlobalManager>.Instance.SaveData();

                // Last-stage test: the one-based stage is at least max stars / 3. For example,
                // stage index 19 with 60 stars gives 20 >= 20.
                if (Singleton<GlobalManager>.Instance.selectStage + 1 >= Singleton<GlobalManager>.Instance.MaxStar(difficultData.difficult_fileName) / 3)
                {
                    LoadNextLevel();
                    return;
                }
                else
                {
                    UnlockPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, "LEVEL OPEN",
                       string.Format(Localization.Get("UI_Next_Level_Open", true), Localization.Get(nextLevelInfo.difficult_name, true)),
                       MoveNext, LoadNextLevel);
                    return;
                }
            }
            else
            {
                Debug.LogError("next Unlock Info null");
            }
        }

        LoadNextLevel();
    }

    public void CheckAdsPurchase()
    {
        if(Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase == true)
        {
            showADButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Picks a random cell from CoreManager's current matches and highlights it; HintCellOff
    /// removes the highlight at the next tile event.
    /// </summary>
    public void CheckHintCell()
    {
        Debug.LogError("check hint cell");
        List<GenerateBackBoard> target = new List<GenerateBackBoard>();

        coreMng.CheckMatch(ref target, backBoardManager.backBoard, backBoardManager.width, backBoardManager.height);
        if (target.Count > 0)
        {
            int rad = UnityEngine.Random.Range(0, target.Count);
            hintCell = backBoardManager.GetBoard(target[rad].Width, target[rad].Height);
            hintCell.OnAutoHint();
        }
    }

    public void HintCellOff()
    {
        if (hintCell == null)
            return;

        hintCell.OffBackBoardGuide();
        hintCell = null;
    }

    /// <summary>
    /// Called by CoreManager for an over-match; it is suppressed while a capture effect runs.
    /// </summary>
    public void Match4Guide()
    {
		if (gameState == GAME_STATE.EFFECT)
			return;

		guideChat.SetSpecialGuideChat(SPECIAL_GUIDECHAT.OVER_MATCH);
    }

	/// <summary>
	/// Finger sprite and tween for the tutorial guide, driven by GuideOn, MoveGuide and GuideOff.
	/// </summary>
	public UISprite finger;
	public TweenPosition fingerTween;
    /// <summary>
    /// Cell highlighted by CheckHintCell, or null when none is highlighted.
    /// </summary>
    private GenerateBackBoard hintCell;
}
