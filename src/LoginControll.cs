/*
 * Runs the title screen. Start attaches a handler to each button field, hides the popups and loads
 * saved data and options. It also starts purchasing, ads and the share SDK, then shows the login
 * panel or the game-button panel depending on whether Google Play is already authenticated.
 * Automatic login starts in CheckGDPR, goes through AutoSignIn to SignIn or GuestPlay, and ends in
 * EndLogin. EndLogin loads cloud data when signed in and then runs CheckInfo, which starts the
 * remote-config popups and the daily-reward check. The PlayerPrefs key AutoLogin keeps the login
 * mode between launches: 1 for Google, 2 for guest, 3 after sign-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class LoginControll : MonoBehaviour
{
    /// <summary>
    /// Start points its setLevel at SelectDifficult, so each level picked in this popup is stored.
    /// </summary>
    public DifficultPopup difficultPopup;
    public OptionPopup optiontPopup;
    public StorePopup storePopup;
    public GDPRPopup gdprPopup;
    public UIClickTweenerButton startButton;
    public UIClickTweenerButton startInfinityButton;
    public UIClickTweenerButton optionButton;
    public UIClickTweenerButton storeButton;
    public UIButton googleLoginButton;
    public UIButton guestLoginButton;
    public UIClickTweenerButton googleRankButton;
    public UIClickTweenerButton shareButton;
    public UIClickTweenerButton achiveButton;

    public UIClickTweenerButton logoutButton;
    public UIClickTweenerButton googleButton;
    public UIClickTweenerButton NoAdPurchaseButton;

    public UIClickTweenerButton signInButton;
    public UIClickTweenerButton DailyButton;

    public UIPanel loginPanel;
    public UIPanel gameButtonPanel;

    public GameObject shareImageObj;
    /// <summary>
    /// Image that StartShare downloads into ScreenShot.png when that file is missing.
    /// </summary>
    private readonly string url = "https://lh3.googleusercontent.com/wfIzJLd8jDGw2SWaV7B9NUkUZuh3CpEphiCrYeqQ7LL-ssvKgf8ApgSxQ-HdI3k_s-A=w720-h310-rw";
    public RewardManager rewardManager;
    public GoogleButtonsPopup googlePopup;

    public BuyStartPopup startPopup;

    public LoginRewardPopup dailyRewardPopup;
    /// <summary>
    /// Badge on DailyButton, active only while a reward can be collected and
    /// dailyRewardPopup.CheckNewReward returns true.
    /// </summary>
    public UISprite newDailyReward;

    /// <summary>
    /// Enabled in Start together with the relabelled Google login button.
    /// </summary>
    public UISprite pgsIcon;
    private int unlockCharacterId;
    /// <summary>
    /// Handlers are attached here, so no button works before Start runs. Reward_Controller receives
    /// rewardManager before Init_Megacool registers share events that open reward popups, and
    /// rewardManager is only deactivated after that hand-over.
    /// </summary>
    private void Start()
    {
        // Keeps the screen awake and accepts one touch at a time for the rest of the app session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;

        EventDelegate.Add(startButton.onClick, OnClickGameStart);
        EventDelegate.Add(startInfinityButton.onClick, OnClickInfinityStart);
        EventDelegate.Add(optionButton.onClick, OnClickOption);
        EventDelegate.Add(storeButton.onClick, OnClickShop);
        EventDelegate.Add(googleLoginButton.onClick, OnClickGoogleLogin);
        EventDelegate.Add(guestLoginButton.onClick, OnClickGuestLogin);
        EventDelegate.Add(googleRankButton.onClick, OnClickGoogleRanking);
        EventDelegate.Add(shareButton.onClick, OnClickShare);
        EventDelegate.Add(achiveButton.onClick, OnClickGoogleAchive);
        EventDelegate.Add(logoutButton.onClick, SignOut);
        EventDelegate.Add(googleButton.onClick, GoogleButtonOpen);
        EventDelegate.Add(signInButton.onClick, SignInPopup);
        EventDelegate.Add(DailyButton.onClick, DailyPopupShow);
        EventDelegate.Add(NoAdPurchaseButton.onClick, NoAdPurchasePopupShow);

        // Popups start hidden, so only one of the two panels chosen below is visible.
        difficultPopup.OnEnablePopup(false);
        optiontPopup.OnEnablePopup(false);
        storePopup.OnEnablePopup(false);

        Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.TITLE);

        Singleton<JsonDataManager>.Instance.OnLoadJsonData();
        Singleton<GlobalManager>.Instance.LoadData();

        Singleton<IAPMng>.Instance.InitializePurchasing();

        googlePopup.gameObject.SetActive(false);

        startPopup.OnEnablePopup(false);

        // An existing Google Play session skips the login panel; otherwise the user must choose
        // Google or guest login.
        if (Singleton<GooglePlayMng>.Instance.isAuthenticated)
        {
            loginPanel.gameObject.SetActive(false);
            gameButtonPanel.gameObject.SetActive(true);
        }
        else
        {
            loginPanel.gameObject.SetActive(true);
            gameButtonPanel.gameObject.SetActive(false);
        }

        Singleton<AdManager>.Instance.ShowBannerAd();

        ShareCheck();

        Singleton<Reward_Controller>.Instance.SetObject(rewardManager);

        Init_Megacool();

        Singleton<Event_Controller>.Instance.Init();

        LoadOption();

        difficultPopup.setLevel = SelectDifficult;

        // Hides the loading popup that SignIn shows, so none is left visible when the scene opens.
        Singleton<LoadingPopup>.Instance.EnablePopup(false);

        // CheckGDPR either shows the consent popup first or calls AutoSignIn at once, so automatic
        // login starts from this call.
        CheckGDPR();

        rewardManager.gameObject.SetActive(false);

        AppLovin.InitializeSdk();

        // The Google button's label is changed and moved 40 units to the right, next to pgsIcon,
        // which is enabled just below.
        UILabel label = googleLoginButton.GetComponentInChildren<UILabel>(true);
        label.text = "Play Game";
        label.transform.localPosition = new Vector3(40,0,0);
        pgsIcon.enabled = true;

        Singleton<Event_Controller>.Instance.SetNation();

        // Lets NoAdPurchasePopup call CheckAdsPurchase so the no-ads button can be refreshed from
        // that popup.
        NoAdPurchasePopup.instance.checkDelegate = CheckAdsPurchase;
    }

    /// <summary>
    /// Registers four share-SDK handlers and starts the SDK, guarded by the Init_Event flag on the
    /// MC_Controller singleton, so reloading this scene (as SignOut does) adds no duplicate
    /// handlers. The handlers only reach singletons, not this component, so they keep working after
    /// the scene that registered them is gone.
    /// </summary>
    public void Init_Megacool()
    {
        if (!Singleton<MC_Controller>.Instance.Init_Event)
        {
            Megacool.Instance.ReceivedShareOpened += (megacoolEvent) =>
            {
                Debug.Log("Got ReceivedShareOpenedEvent: " + megacoolEvent);
                var senderUserId = megacoolEvent.SenderUserId;
                // IsFirstSession separates a fresh install made from the link from an app that was
                // already installed; only the install shows the received-share popup.
                if (megacoolEvent.IsFirstSession)
                {
                    Debug.Log("First install, invited by user id: " + senderUserId);
                    Singleton<Reward_Controller>.Instance.ShowPopup_ShareRecieved();
                }
                else
                {
                    Debug.Log("App opened, invited by user id: " + senderUserId);
                }
            };

            Megacool.Instance.SentShareOpened += (megacoolEvent) =>
            {
                Debug.Log("Got SentShareOpenedEvent: " + megacoolEvent);
                var receiverUserId = megacoolEvent.ReceiverUserId;
                if (megacoolEvent.IsFirstSession)
                {
                    Debug.Log("Receiver installed the app, user id: " + receiverUserId);
                    Singleton<Reward_Controller>.Instance.ShowPopup_ShareOpen();
                }
                else
                {
                    Debug.Log("Receiver opened the app, user id: " + receiverUserId);
                }
            };

            Megacool.Instance.CompletedSharing += () =>
            {
                Singleton<Reward_Controller>.Instance.ShowPopup_CompleteSharing();
            };

            Megacool.Instance.LinkClicked += (megacoolEvent) =>
            {
                var url = megacoolEvent.Url;
                Debug.Log("Clicked url: " + url);
                // Only a link whose path is exactly /challenge opens the popup; any other path is
                // just logged.
                if ("/challenge".Equals(url.AbsolutePath))
                {
                    Singleton<Reward_Controller>.Instance.ShowPopup_LinkCliked();
                }
            };

            Megacool.Instance.Start();
            Singleton<MC_Controller>.Instance.Init_Event = true;
        }
    }

    /// <summary>
    /// Callback given to FRC_Controller in CheckEventPopup. It shows the remote-config notice only
    /// while its on-flag is set, and confirming does nothing more.
    /// </summary>
    public void Info_Msg_Popup()
    {
        if (Singleton<RemoteConfig>.Instance.info_popup_on)
        {
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM,
                                        Singleton<RemoteConfig>.Instance.info_popup_title,
                                        Singleton<RemoteConfig>.Instance.info_popup_str,
                                        null);
        }
    }

    /// <summary>
    /// Shows each remote event at most once, tracked by id. It shows only when the remote event_id
    /// is greater than the eventPopupId in cloud save data; for example, saved 3 and remote 4 shows
    /// the popup and both become 4. The id is stored as soon as the popup is shown, not when it is
    /// confirmed. Confirming runs GetEventItem.
    /// </summary>
    public void Info_Event_Popup()
    {
        if (Singleton<RemoteConfig>.Instance.event_popup_on &&
            Singleton<GlobalManager>.Instance.SaveCloudData.eventPopupId < Singleton<RemoteConfig>.Instance.event_id)
        {
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM,
                                      Singleton<RemoteConfig>.Instance.event_popup_title,
                                      Singleton<RemoteConfig>.Instance.event_popup_str,
                                      GetEventItem);

            
            SecurityPlayerPrefs.SetInt("EVENT_ID", Singleton<RemoteConfig>.Instance.event_id);
            Singleton<GlobalManager>.Instance.SaveCloudData.eventPopupId = Singleton<RemoteConfig>.Instance.event_id;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key first lets PopupManager close an open popup; only when it reports
            // nothing handled does the exit question appear.
            if (!Singleton<PopupManager>.Instance.EscapeFuncion())
            {
                CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON,
                                            "EXIT",
                                            "UI_EXIT_Confirm",
                                            OnClickExitConfirm);
            }
        }
    }

    private void OnClickExitConfirm()
    {
        Application.Quit();
    }

    private void OnClickGameStart()
    {
        Singleton<Event_Controller>.Instance.StartNormalMode();
        difficultPopup.ShowPopup(false);
    }

    private void OnClickInfinityStart() 
    {
        Singleton<Event_Controller>.Instance.StartChallengeMode();
        // Challenge mode passes true plus startPopup.ShowPopup as a follow-up for the difficulty
        // popup, while normal mode passes neither.
        difficultPopup.ShowPopup(true, startPopup.ShowPopup);
    }

    private void OnClickOption()
    {
        Singleton<Event_Controller>.Instance.Option_Click();
        optiontPopup.ShowPopup();
    }

    private void OnClickShop()
    {
        Singleton<Event_Controller>.Instance.Shop_Click();
        storePopup.ShowPopup();
    }

    private void OnClickGoogleLogin()
    {
        SignIn();
    }

    /// <summary>
    /// Repeats the last stored login choice: 1 signs in to Google and 2 starts guest play. 0 (never
    /// chosen) or 3 (signed out) leaves the login panel for the user.
    /// </summary>
    private void AutoSignIn()
    {
        if (PlayerPrefs.GetInt("AutoLogin",0) == 1)
        {
            SignIn();
        }
        else if (PlayerPrefs.GetInt("AutoLogin", 0) == 2)
        {
            GuestPlay();
        }
    }

    /// <summary>
    /// Guests with no INFOCONFIRM, either locally or in cloud data, see the first notice;
    /// confirming it reaches GuestLoginNotice half a second later. Everyone else goes to
    /// GuestLoginNotice directly.
    /// </summary>
    private void OnClickGuestLogin()
    {
        if (!PlayerPrefs.HasKey("INFOCONFIRM") && !Singleton<GlobalManager>.Instance.SaveCloudData.INFOCONFIRM)
        {
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON,
                                        "INFO",
                                        "UI_Notice_Fisrt",
                                        GuestLoginDelay);
            return;
        }

        GuestLoginNotice();
    }

    /// <summary>
    /// Records the confirmation and AutoLogin 2 before the guest popup is answered, so the next
    /// launch already plays as guest through AutoSignIn.
    /// </summary>
    void GuestLoginNotice()
    {
        PlayerPrefs.SetInt("INFOCONFIRM", 1);
        Singleton<GlobalManager>.Instance.SaveCloudData.INFOCONFIRM = true;
        PlayerPrefs.SetInt("AutoLogin", 2);
        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON,
                                        "INFO",
                                        "POPUP_GUESTLOGIN",
                                        GuestPlay);
    }

    void GuestLoginDelay()
    {
        // Invoke looks the method up by name, so the string must match GuestLoginNotice; the call
        // puts 0.5 s between the two popups.
        Invoke("GuestLoginNotice", 0.5f);
    }

    /// <summary>
    /// Confirm path of CheckInfo's first-time notice. After recording the confirmation, it runs the
    /// same event and daily-reward steps as CheckInfo's other branch.
    /// </summary>
    void ConfirmSignin()
    {
        PlayerPrefs.SetInt("INFOCONFIRM", 1);
        Singleton<GlobalManager>.Instance.SaveCloudData.INFOCONFIRM = true;

        CheckEventPopup();
        dailyRewardPopup.LoadReceiveData();
        CheckNewReward();
    }

    private void SignIn()
    {
        // The loading popup stays until EndLogin or CheckInfo hides it; EndLogin is passed as the
        // completion callback.
        Singleton<LoadingPopup>.Instance.EnablePopup(true);
        Singleton<GooglePlayMng>.Instance.SignIn(EndLogin);
        Singleton<Event_Controller>.Instance.LoginUser("GoogleLogin");
    }

    void SignOut()
    {
        // Value 3 matches neither case in AutoSignIn, so the reloaded scene does not log in by
        // itself.
        PlayerPrefs.SetInt("AutoLogin", 3);
        PlayGamesPlatform.Instance.SignOut();
        SceneManager.LoadScene("Login");
    }

    private void OnClickGoogleRanking()
    {
        Singleton<Event_Controller>.Instance.Ranking_Click();
        Singleton<GooglePlayMng>.Instance.ShowLeaderboardUI();
    }

    private void OnClickGoogleAchive()
    {        
        Singleton<GooglePlayMng>.Instance.ShowAchievementUI();
    }

    public void OnClickShare()
    {
        Singleton<Event_Controller>.Instance.Share_Click();
        Singleton<MC_Controller>.Instance.share();
    }

    /// <summary>
    /// Coroutine that makes sure ScreenShot.png exists one folder above persistentDataPath. It
    /// downloads the image at url only when the file is missing and keeps an existing file. The
    /// using block disposes the WWW after its bytes are written.
    /// </summary>
    IEnumerator StartShare()
    {
        string path = Application.persistentDataPath;
        // Drops the last path segment; for example, /a/b/files becomes /a/b.
        path = path.Substring(0, path.LastIndexOf('/'));
        path = System.IO.Path.Combine(path, "ScreenShot.png");
        Debug.Log("File.Exists : " + System.IO.File.Exists(path));
        Debug.Log(path);
        // Path without its extension; it is only logged.
        string strPath = path.Substring(0, path.LastIndexOf("."));
        Debug.Log(strPath);
        if (!System.IO.File.Exists(path))
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            using (WWW www = new WWW(url))
            {
                yield return www;

                System.IO.File.WriteAllBytes(path, www.bytes);
            }
        }
        yield return null;
    }

    void ShareCheck()
    {
        shareImageObj.gameObject.SetActive(false);
    }

    void LoadOption()
    {
        // Both volumes default to 1, meaning full, when they were never saved.
        float bgmVolume = PlayerPrefs.GetFloat("BGM_VOLUME", 1);
        float effectVolume = PlayerPrefs.GetFloat("EFFECT_VOLUME", 1);

        optiontPopup.SetVolume(bgmVolume, effectVolume);
    }

    /// <summary>
    /// Keeps the level in GlobalManager for this run and its enum name in PlayerPrefs for later
    /// launches.
    /// </summary>
    public void SelectDifficult(DIFFICULT_LEVEL level)
    {
        Singleton<GlobalManager>.Instance.LastSelectLevel = level;
        PlayerPrefs.SetString("LastSelectLevel", level.ToString());
    }

    /// <summary>
    /// Guest login never contacts Google; EndLogin then finds no authenticated user and runs
    /// CheckInfo without a cloud load.
    /// </summary>
    void GuestPlay()
    {
        Singleton<Event_Controller>.Instance.LoginUser("GuestLogin");
        EndLogin();
    }

    /// <summary>
    /// Confirm callback of Info_Event_Popup that grants count units of the remote item type and
    /// then saves. Hint, timer and return are cast to ITEM_KIND by number, so their values must
    /// fall between NONE and MAX, or only an error is logged. For the character type, count is the
    /// character id. Any other type grants nothing, but SaveData still runs.
    /// </summary>
    void GetEventItem()
    {
        RemoteConfig.EVENT_ITEM_TYPE item_type = Singleton<RemoteConfig>.Instance.event_item_type;
        int count = Singleton<RemoteConfig>.Instance.event_item_cont;
        switch (item_type)
        {
            case RemoteConfig.EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT:
            case RemoteConfig.EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_TIMER:
            case RemoteConfig.EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN:
                if ((int)item_type > (int)ITEM_KIND.NONE && (int)item_type < (int)ITEM_KIND.MAX)
                {
                    Singleton<GlobalManager>.Instance.AddItemCount((ITEM_KIND)item_type, count);
                    rewardManager.EnableEffect((EVENT_ITEM_TYPE)item_type, count);
                }
                else
                {
                    Debug.LogError("Item Kind Err...");
                }
                break;
            case RemoteConfig.EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_GOLD:
                Singleton<GlobalManager>.Instance.UserGold += count;
                rewardManager.EnableEffect((EVENT_ITEM_TYPE)item_type, count);
                break;
            case RemoteConfig.EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER:
                Singleton<GlobalManager>.Instance.BuyCharacter(count);
                rewardManager.EnableEffect((EVENT_ITEM_TYPE)item_type, count);
                break;
        }

        Singleton<GlobalManager>.Instance.SaveData();
    }

    /// <summary>
    /// Fixed reward of one hint item, shown with its effect.
    /// </summary>
    public void GetInviteReward()
    {
        Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.HINT_ITEM, 1);
        rewardManager.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT, 1);
    }

    /// <summary>
    /// Signed-out users get the Google popup with false; signed-in users go through
    /// ShowGooglePopup, which passes true.
    /// </summary>
    public void GoogleButtonOpen()
    {
        if (!Social.localUser.authenticated)
        {
            googlePopup.ShowPopup(false);
        }
        else
        {
            ShowGooglePopup();
        }
    }

    void ShowGoogleDelay()
    {
        // Invoke uses the name, so the string must match ShowGooglePopup.
        Invoke("ShowGooglePopup", 0.5f);
    }

    /// <summary>
    /// Authenticates first when needed. On success the popup opens with true; on failure a
    /// login-failed notice is shown instead.
    /// </summary>
    void ShowGooglePopup()
    {
       
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                    googlePopup.ShowPopup(true);
                else
                {
                    CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM,
                                        "INFO",
                                        "UI_Error_Login_Fail",
                                        null);
                    return;
                }
            });
            return;
        }

        googlePopup.ShowPopup(true);
    }

    /// <summary>
    /// Shared end of Google and guest login. It swaps the login panel for the game buttons and
    /// plays their tween if there is one. When authenticated, CheckInfo runs as the LoadFromCloud
    /// callback, after the cloud load; otherwise the loading popup is hidden and CheckInfo runs at
    /// once. The Google button and the no-ads button are refreshed last.
    /// </summary>
    public void EndLogin()
    {
        loginPanel.gameObject.SetActive(false);
        UITweener tween = gameButtonPanel.GetComponent<UITweener>();       

        gameButtonPanel.gameObject.SetActive(true);
        if (tween != null)
        {
            tween.PlayForward();
        }

        if (Social.localUser.authenticated)
        {
            Singleton<GlobalManager>.Instance.LoadFromCloud(CheckInfo);
        }
        else
        {
            Singleton<LoadingPopup>.Instance.EnablePopup(false);
            CheckInfo();
        }

        googlePopup.ActiveGoogleButton();

        CheckAdsPurchase();
    }

    public void CheckAdsPurchase()
    {
        // This only disables the button; nothing here enables it again when the flag is false.
        if (Singleton<GlobalManager>.Instance.SaveCloudData.noAdPurchase)
        {
            NoAdPurchaseButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Records the notice as confirmed, locally and in cloud save data, and hides the loading
    /// popup. The first-notice branch defers the event and daily-reward steps to ConfirmSignin; the
    /// other branch runs them here. The difficulty list is cleared in both cases.
    /// </summary>
    public void CheckInfo()
    {
        PlayerPrefs.SetInt("INFOCONFIRM", 1);
        Singleton<GlobalManager>.Instance.SaveCloudData.INFOCONFIRM = true;
        Singleton<LoadingPopup>.Instance.EnablePopup(false);
        if (!PlayerPrefs.HasKey("INFOCONFIRM") && !Singleton<GlobalManager>.Instance.SaveCloudData.INFOCONFIRM)
        {
            CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON,
                "INFO",
                "UI_Notice_Fisrt",
                ConfirmSignin);           
        }

        else
        {
            CheckEventPopup();
            dailyRewardPopup.LoadReceiveData();
            CheckNewReward();
        }

        difficultPopup.ClearList();
    }

    /// <summary>
    /// Both callbacks are registered before the remote-config fetch starts, so they are in place
    /// when the fetch reports back.
    /// </summary>
    public void CheckEventPopup()
    {
        Singleton<FRC_Controller>.Instance.SetMsg_popup_delegate(Info_Msg_Popup);
        Singleton<FRC_Controller>.Instance.SetEvent_popup_delegate(Info_Event_Popup);
        Singleton<FRC_Controller>.Instance.GetRmoteconfigInfo();
    }



    public void SignInPopup()
    {
        SignIn();
        
    }

    /// <summary>
    /// Opens only when dailyRewardPopup.CheckReward passes, and sets the popup's delegate to
    /// GetDailyReward each time.
    /// </summary>
    public void DailyPopupShow()
    {
        if (dailyRewardPopup.CheckReward())
        {
            dailyRewardPopup.getDailyRewardDelegate = GetDailyReward;
            dailyRewardPopup.ShowPopup();
        }
    }

    /// <summary>
    /// Delegate run when a day's reward is collected. id is an EVENT_ITEM_TYPE, and day is
    /// zero-based, as LoginRewardItem passes it. The method grants the item, marks the day as
    /// received, saves, refreshes the daily button and badge, and reports the day and id to
    /// Event_Controller.
    /// </summary>
    public void GetDailyReward(int id, int count, int day)
    {
        EVENT_ITEM_TYPE item_type = (EVENT_ITEM_TYPE)id;
        switch (item_type)
        {
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT:
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_TIMER:
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN:
                // Hint, timer and return values are reused as ITEM_KIND numbers, so they must fall
                // strictly between NONE and MAX.
                if ((int)item_type > (int)ITEM_KIND.NONE && (int)item_type < (int)ITEM_KIND.MAX)
                {
                    Singleton<GlobalManager>.Instance.AddItemCount((ITEM_KIND)item_type, count);
                    rewardManager.EnableEffect(item_type, count);
                }
                else
                {
                    Debug.LogError("Item Kind Err...");
                }
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_GOLD:
                Singleton<GlobalManager>.Instance.UserGold += count;
                rewardManager.EnableEffect(item_type, count);
                break;
            case EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER:
                // For a character reward, count is the character id. An unknown id grants nothing,
                // but the day below is still saved as received.
                if (Singleton<JsonDataManager>.Instance.characterDic.ContainsKey(count))
                {
                    Singleton<GlobalManager>.Instance.BuyCharacter(count);
                    // unlockCharacterId carries the id to showCharUnlock, which runs later as the effect
                    // callback; it is reset to 0 after use.
                    unlockCharacterId = count;
                    rewardManager.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_CHARACTER, count, showCharUnlock);
                }
                break;
        }
        dailyRewardPopup.SaveReceiveData(day);

        Singleton<GlobalManager>.Instance.SaveData();

        CheckNewReward();

        Singleton<Event_Controller>.Instance.DailyEvent(day, id);
    }

    /// <summary>
    /// The unlock popup offers to select the character through GlobalManager.SelectCharacter.
    /// </summary>
    public void showCharUnlock()
    {
        UnlockStorePopup.instance.SetDelegate(null, Singleton<GlobalManager>.Instance.SelectCharacter, null);
        UnlockStorePopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON, UNLOCK_TYPE.EVENT, unlockCharacterId);
        unlockCharacterId = 0;
    }

    /// <summary>
    /// DailyButton is shown only while a reward can still be collected, and the badge follows
    /// CheckNewReward. The popup then opens on its own on the first run (the "first" value) or when
    /// the stored date is at least a day old; for example, stored day D and today D+1 gives diffDay
    /// 1. Today's date is stored on every call, so later calls on the same day, such as the one
    /// from GetDailyReward, find diffDay 0.
    /// </summary>
    public void CheckNewReward()
    {
        if (dailyRewardPopup.CheckGetReward())
        {
            DailyButton.gameObject.SetActive(true);
            if (dailyRewardPopup.CheckNewReward())
            {
                newDailyReward.gameObject.SetActive(true);
            }
            else
            {
                newDailyReward.gameObject.SetActive(false);
            }
        }
        else
        {
            DailyButton.gameObject.SetActive(false);
        }

        DateTime time = DateTime.Now;
        string lastDate = SecurityPlayerPrefs.GetString("LastestCheckTime", "first");
        if (lastDate.Equals("first"))
        {
            DailyPopupShow();
        }
        else
        {
            // The date is written in the sortable "s" form, which DateTime.Parse reads back whatever
            // the culture is now.
            DateTime tempLastTime = DateTime.Parse(lastDate);

            int diffDay = (time.Date - tempLastTime.Date).Days;
            if (diffDay >= 1)
            {
                DailyPopupShow();
            }
        }

        SecurityPlayerPrefs.SetString("LastestCheckTime", time.Date.ToString("s"));
    }

    public void NoAdPurchasePopupShow()
    {
        NoAdPurchasePopup.instance.ShowPopup();
    }

    /// <summary>
    /// Until GDPR_AGREE is non-zero, the consent popup comes first and AutoSignIn runs as its
    /// confirm callback; after that, AutoSignIn runs at once.
    /// </summary>
    public void CheckGDPR()
    {
        int isAgree = SecurityPlayerPrefs.GetInt("GDPR_AGREE", 0);

        if (isAgree == 0)
        {
            gdprPopup.confirmDelegate = AutoSignIn;
            gdprPopup.ShowPopup();
        }
        else
        {
            AutoSignIn();
        }
    }
}
