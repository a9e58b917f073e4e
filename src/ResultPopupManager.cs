/*
 * Shows the end-of-stage result. ShowPopup ranks the clear at one to three stars from the boards
 * used, works out score and gold, and subtracts what an earlier clear of the same stage already
 * recorded. It saves the results through GlobalManager and starts two animations.
 * StartDisplayScore counts up remaining time, score and gold in turn, then hands over to
 * StartDisplayStarGage, which fills a gauge that pays a reward every 15 stars. A click reaches the
 * Skip methods through Update, and they jump either phase to the end state the coroutine itself
 * would reach.
 */
using System.Collections;
using UnityEngine;

public class ResultPopupManager : PopupBase
{
	public UILabel				scoreLabel;
	public UILabel				remainTimeLabel;
	public UILabel				getPeliconLabel;
	public UILabel				getGoldLabel;
	public UILabel				goldLabel;
	public UILabel				stageLabel;
	public StarControll[]		starControll;

	public UIEventListener		homeListener;
	public UIEventListener		reStartListener;
	public UIEventListener		nextListener;
	public UIEventListener		storeListener;
	public UIEventListener		shareListener;

	public GameObject shareImageObj;

	public BunttonEvent			homeEvnet;
	public BunttonEvent			reStartEvnet;
	public BunttonEvent			nextEvnet;
	public BunttonEvent			storeEvnet;

	public UILabel starLabel;
	public UIProgressBar starBar;

	/// <summary>
	/// Stars toward the next reward, kept in 0 to 14; Start takes the lifetime total modulo
	/// REWARD_STANDARD, so 47 stars gives 2.
	/// </summary>
	private int currentStarCount;
	/// <summary>
	/// Stars this clear adds to the gauge: the new star count minus the stars a previous clear of
	/// the stage recorded, floored at 0.
	/// </summary>
	private int addStarCount;

	public ButtonDelegate GetReward;
	public ButtonDelegate SetReward;

	public ParticleSystem rewardParticle;

	public GameObject bottomObj;

	public TweenScale restartTweener;
	public TweenScale sharreTweener;

	/// <summary>
	/// Seconds for each count-up phase; the loops divide deltaTime by these to get a 0-to-1
	/// progress.
	/// </summary>
	private readonly float UP_SCORE_TIME = 1;
	private readonly float UP_REMAINTIME_TIME = 1;
	private readonly float UP_GOLD_TIME = 1;

	/// <summary>
	/// Seconds of gauge fill per new star, so three new stars fill for 0.9 seconds.
	/// </summary>
	private readonly float UP_ONESTAR_GAGE = 0.3f;

	private readonly int THREE_STAR_STANDARD = 35;
	private readonly int TWO_STAR_STANDARD = 25;

	/// <summary>
	/// Stars per reward; the gauge wraps and GetReward fires each time this is reached.
	/// </summary>
	private readonly int REWARD_STANDARD = 15;

	/// <summary>
	/// Final values of the running count-up, kept so SkipScoreResult can print them at once.
	/// </summary>
	private int tempScore;
	private int tempTime;
	private int tempGold;

	/// <summary>
	/// Handles of the running animations; each is null when its phase is not running, and Update
	/// uses that to decide what a click skips.
	/// </summary>
	private Coroutine displayCrt;
	private Coroutine stargageCrt;

	public ActionDelegate ItemGuideAction;

	 [Header("공유하기 이미지 URL")][SerializeField]
	private readonly string url = "https://lh3.googleusercontent.com/wfIzJLd8jDGw2SWaV7B9NUkUZuh3CpEphiCrYeqQ7LL-ssvKgf8ApgSxQ-HdI3k_s-A=w720-h310-rw";

	protected override void Awake()
	{
		base.Awake();
		homeListener.onClick = OnClickHome;
		reStartListener.onClick = OnClickReStart;
		nextListener.onClick = OnClickNext;
		storeListener.onClick = OnClickStore;
		shareListener.onClick = OnClickShare;
	}

	void Start()
	{
		currentStarCount = Singleton<GlobalManager>.Instance.GetTotalStar() % REWARD_STANDARD;
		starLabel.text = string.Format("{0}/{1}", currentStarCount, REWARD_STANDARD);
		starBar.value = (float)currentStarCount / (float)REWARD_STANDARD;
	}

	void Update()
	{
		// The gauge is checked before the count-up. A click during the count-up ends it and starts
		// the gauge in the same frame without also skipping the gauge, so a second click is needed
		// for that.
		if(Input.GetMouseButtonDown(0))
		{
			if(stargageCrt != null)
			{
				SkipGoldGage();
			}

			if(displayCrt != null)
			{
				SkipScoreResult();
			}
		}
	}

	public void OnClickStore(GameObject go)
	{
		if(storeEvnet != null)
		{
			storeEvnet.Invoke();
		}
	}

	public void OnClickHome(GameObject go)
	{
		if(homeEvnet != null)
		{
			homeEvnet.Invoke();
		}
	}

	public void OnClickReStart(GameObject go)
	{
		if(reStartEvnet != null)
		{
			reStartEvnet.Invoke();
		}
		
		// Removes this popup from the escape-key handling that ShowPopup registered with
		// AddEscape.
		Singleton<PopupManager>.Instance.DelEscape(this);
	}

	public void OnClickNext(GameObject go)
	{
		if(nextEvnet != null)
		{
			nextEvnet.Invoke();
		}

		Singleton<PopupManager>.Instance.DelEscape(this);

		Singleton<Event_Controller>.Instance.Click_NextButton(Singleton<GlobalManager>.Instance.selectStage,Singleton<GlobalManager>.Instance.SelectDifficult);
	}

	public void OnClickShare(GameObject go)
	{
		Singleton<Event_Controller>.Instance.Share_Click();
		// Marks that the share button was pressed before the share call runs.
		Singleton<GlobalManager>.Instance.isClickShare = true;
		Singleton<MC_Controller>.Instance.share();
	}

	/// <summary>
	/// Makes sure a share image exists. The file sits one level above the persistent data folder,
	/// so "/x/files" gives "/x/ScreenShot.png"; if it is missing, the image at url is downloaded
	/// and its bytes are written there.
	/// </summary>
	private IEnumerator StartShare()
	{
		string path = Application.persistentDataPath;
		path = path.Substring(0,path.LastIndexOf('/'));

		path = System.IO.Path.Combine(path, "ScreenShot.png");

		Debug.Log("File.Exists : " + System.IO.File.Exists(path));
		Debug.Log(path);

		// The path without its extension; it is only logged.
		string strPath = path.Substring(0,path.LastIndexOf("."));
		Debug.Log(strPath);

		if(System.IO.File.Exists(path) == false)
		{
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);

			using(WWW www = new WWW(url))
			{
				yield return www;
				System.IO.File.WriteAllBytes(path, www.bytes);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Shows the share prompt only while GlobalManager.CheckShare returns false.
	/// </summary>
	private void ShareCheck()
	{
		if(Singleton<GlobalManager>.Instance.CheckShare())
		{
			shareImageObj.gameObject.SetActive(false);
		}
		else
		{
			shareImageObj.gameObject.SetActive(true);
		}
	}


	public void ShowPopup(MapData data, int time, int changeCount,int defaultScore, int useBoardCount)
	{
		base.ShowPopup();
		StopRestartEffect();

		SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);

		scoreLabel.text = string.Empty;
		remainTimeLabel.text = string.Empty;
		getGoldLabel.text = string.Empty;
		getPeliconLabel.text = string.Empty;
		stageLabel.text = string.Format("STAGE {0}", Singleton<GlobalManager>.Instance.selectStage + 1);

		// Star rank compares the boards used with the stage minimum: with minBoardcount 5, using 5
		// or fewer gives 3 stars, exactly 6 gives 2, and 7 or more gives 1.
		int thresholdThree = data.minBoardcount;

		int thresholdTwo = thresholdThree + 2;

		// The share tween starts reset and disabled, and is turned on only for a three-star clear
		// while shares remain.
		sharreTweener.ResetToBeginning();
		sharreTweener.enabled = false;

		int starCount = 0;
		if(useBoardCount <= thresholdThree)
		{
			//3 STAR
			starCount = 3;
			if(Singleton<GlobalManager>.Instance.shareCount > 0)
			{
				sharreTweener.enabled = true;
			}
		}
		else if(useBoardCount > thresholdThree && useBoardCount < thresholdTwo)
		{
			//2 STAR
			starCount = 2;
		}
		else if(useBoardCount >= thresholdTwo)
		{
			//1 STAR
			starCount = 1;
		}

		addStarCount = starCount;

		getPeliconLabel.text = changeCount.ToString();

		// Score scales defaultScore by the fraction of stage time left and by how close the board
		// count is to the minimum: 30 of 60 seconds left, 5 boards against a minimum of 5 and a
		// base of 1000 give 500.
		float resultScore = ((float)time / (float)data.time) * ((float)thresholdThree / (float)useBoardCount) * defaultScore;
		int score = (int)resultScore;

		// Gold is (changeCount + a quarter of the remaining time) times the board ratio times
		// stars, truncated: 4 changes, 30 seconds, ratio 1 and 3 stars give 11.5 × 3 = 34.
		int resultGold = (int)((changeCount + (time * 0.25f)) * ((float)thresholdThree / (float)useBoardCount) * starCount);

		int getGold = resultGold;

		STAGECLEAR clearData = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);

		// On a replay only the improvement over the stored clear is paid in gold and added to the
		// gauge; the stored record below still receives the full starCount and resultGold.
		if(clearData != null)
		{
			getGold -= clearData.gold;
			addStarCount -= clearData.starCount;
		}

		// SetReward is raised up front when this clear's stars will carry the gauge past
		// REWARD_STANDARD; the test uses addStarCount before it is floored at zero.
		if(currentStarCount + addStarCount >= REWARD_STANDARD)
		{
			if(SetReward != null)
			{
				SetReward.Invoke();
			}
		}

		if(getGold < 0)
		{
			getGold = 0;
		}

		if(addStarCount < 0)
		{
			addStarCount = 0;
		}
		// Totals and the clear record are updated before GetTotalScore is read for the leaderboard
		// report, and SaveData runs after both.
		Singleton<GlobalManager>.Instance.AddTotalPelicon(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, changeCount);
		Singleton<GlobalManager>.Instance.AddTotalStar(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, starCount);
		Singleton<GlobalManager>.Instance.SetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, starCount, score, resultGold);

		Singleton<GooglePlayMng>.Instance.ReportScore(Singleton<GlobalManager>.Instance.GetTotalScore(), Singleton<GlobalManager>.Instance.SelectDifficult);

		// SetScore starts the count-up, and SetStar reveals the stars alongside it as a separate
		// coroutine.
		SetScore(time, score, getGold);
		StartCoroutine(SetStar(starCount));

		Singleton<GlobalManager>.Instance.DifficultSaveStage(Singleton<GlobalManager>.Instance.SelectDifficult.ToString());
		Singleton<GlobalManager>.Instance.SaveData();

		ShareCheck();
		Singleton<PopupManager>.Instance.AddEscape(this);

		// With no shares left, the share prompt and restart effect are switched off, overriding
		// what ShareCheck set above.
		if(Singleton<GlobalManager>.Instance.shareCount <= 0)
		{
			OffShareReward();
		}
	}

	public void SetGoldLabel(int gold)
	{
		goldLabel.text = gold.ToString();
	}

	public void SetScore(int remainTime, int score, int getGold)
	{
		// Gold is credited to UserGold at once, so skipping the animation loses nothing; only the
		// labels catch up later.
		Singleton<GlobalManager>.Instance.UserGold += getGold;

		// The bottom buttons stay hidden until the star gauge finishes or is skipped.
		EnableBottom(false);

		displayCrt = StartCoroutine(StartDisplayScore(remainTime, score, getGold));
	}

	/// <summary>
	/// Runs three count-ups in sequence (time, score, then gold), each lerping from 0 to its target
	/// while t climbs past 1.
	/// </summary>
	IEnumerator StartDisplayScore(int remainTime, int score, int getGold)
	{
		float t = 0;
		int displayScore = 0;
		int displayTime = 0;
		int displayGold = 0;

		tempScore = score;
		tempTime = remainTime;
		tempGold = getGold;

		while(t <= UP_REMAINTIME_TIME)
		{
			t += Time.deltaTime / UP_REMAINTIME_TIME;

			displayTime = (int)Mathf.Lerp(0f, remainTime, t);
			remainTimeLabel.text = displayTime.ToString("#,###");

			yield return null;
		}

		// Pins the exact target after the loop.
		displayTime = remainTime;
		remainTimeLabel.text = displayTime.ToString("#,###");

		t = 0;

		while(t <= UP_SCORE_TIME)
		{
			t += Time.deltaTime / UP_SCORE_TIME;
			
			displayScore = (int)Mathf.Lerp(0f, score, t);
			scoreLabel.text = displayScore.ToString("#,###");
			
			yield return null;
		}
		
		displayScore = score;
		scoreLabel.text = displayScore.ToString("#,###");

		t = 0;

		// Zero or negative gold is printed with plain ToString, since the "#,###" pattern renders
		// 0 as an empty string.
		if(getGold <= 0)
		{
			getGoldLabel.text = getGold.ToString();
		}
		else
		{
			while(t <= UP_GOLD_TIME)
			{
				t += Time.deltaTime / UP_GOLD_TIME;
				
				displayGold = (int)Mathf.Lerp(0f, getGold, t);
				getGoldLabel.text = displayGold.ToString("#,###");
				
				yield return null;
			}
		}

		SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);

		// Cleared before the gauge starts, so a click during the gauge no longer routes to
		// SkipScoreResult.
		displayCrt = null;

		SetStarGage();
	}

	/// <summary>
	/// Stops the count-up, writes the same final labels the coroutine would, then starts the gauge;
	/// gold needs no change here because SetScore already credited it.
	/// </summary>
	public void SkipScoreResult()
	{
		StopCoroutine(displayCrt);

		displayCrt = null;

		remainTimeLabel.text = tempTime.ToString("#,###");
		scoreLabel.text = tempScore.ToString("#,###");

		getGoldLabel.text = tempGold.ToString();
		
		tempScore = 0;
		tempTime = 0;
		tempGold = 0;

		SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);

		SetStarGage();
	}

	public void SetStarGage()
	{
		// Stored so Update can route a click to SkipGoldGage while the gauge runs.
		stargageCrt = StartCoroutine(StartDisplayStarGage());
	}

	/// <summary>
	/// Fills the gauge over UP_ONESTAR_GAGE seconds per new star and wraps at REWARD_STANDARD. From
	/// 13 with 3 new stars it fills to full, resets to 0 with a particle and a sound, then fills to
	/// 1/15 in the time left.
	/// </summary>
	IEnumerator StartDisplayStarGage()
	{
		float t = 0;

		int displayStar = 0;

		float progressValue = 0f;

		if(addStarCount > 0)
		{
			int startStar = currentStarCount;
			int endStar = currentStarCount + addStarCount;

			float startV = starBar.value;
			float endV = (float)endStar / (float)REWARD_STANDARD;

			float time = UP_ONESTAR_GAGE * addStarCount;

			float del = 0f;
			float overTime = 0f;

			Singleton<SoundManager>.Instance.PlayGageUp();

			while(true)
			{
				t += Time.deltaTime;
				// Progress is measured from overTime, the moment of the last wrap, so after a wrap
				// the rest of the fill spans the remaining time.
				del = (t - overTime) / (time - overTime);

				displayStar = (int)Mathf.Lerp(startStar, endStar, del);
				progressValue = Mathf.Lerp(startV, endV, del);

				if(progressValue >= 1f)
				{
					progressValue = 0f;
					startV = 0f;
					startStar = 0;
					endStar -= REWARD_STANDARD;
					endV = (float)endStar / (float)REWARD_STANDARD;
					overTime = t;
					rewardParticle.Play();
					Singleton<SoundManager>.Instance.PlayEffectSound( EFFECT_SOUND_TYPE.REWARD_POP);
				}

				starLabel.text = string.Format("{0}/{1}", (displayStar % REWARD_STANDARD), REWARD_STANDARD);
				starBar.value = progressValue;

				// Breaks after drawing the frame where t passes time; Mathf.Lerp clamps del, so
				// that frame already shows the end value.
				if(t > time)
					break;

				yield return null;
			}

			stargageCrt = null;
			Singleton<SoundManager>.Instance.StopGageUp();
			// Settles the count the same way SkipGoldGage does. Past the threshold it subtracts
			// one reward and raises GetReward, leaving the bottom hidden; otherwise it checks for
			// a new character and shows the bottom.
			currentStarCount += addStarCount;

			if(currentStarCount >= REWARD_STANDARD)
			{
				currentStarCount -= REWARD_STANDARD;

				if(GetReward != null)
				{
					GetReward.Invoke();
				}
			}
			else
			{
				Singleton<GlobalManager>.Instance.CheckNewCharacter();
				EnableBottom(true);
			}

			starLabel.text = string.Format("{0}/{1}", currentStarCount, REWARD_STANDARD);
			starBar.value = (float)currentStarCount / (float)REWARD_STANDARD;
		}
		else
		{
			// One frame first, so StartCoroutine has handed back the handle that is cleared here.
			yield return null;

			EnableBottom(true);

			stargageCrt = null;
		}
	}

	/// <summary>
	/// Stops the gauge and applies the same end state as StartDisplayStarGage, with the same single
	/// wrap and GetReward call.
	/// </summary>
	public void SkipGoldGage()
	{
		StopCoroutine(stargageCrt);

		Singleton<SoundManager>.Instance.StopGageUp();

		stargageCrt = null;	

		if(addStarCount > 0)
		{
			currentStarCount += addStarCount;

			if(currentStarCount >= REWARD_STANDARD)
			{
				currentStarCount -= REWARD_STANDARD;

				if(GetReward != null)
				{
					GetReward.Invoke();
				}
			}
			else
			{
				Singleton<GlobalManager>.Instance.CheckNewCharacter();
				EnableBottom(true);
			}
			
			starLabel.text = string.Format("{0}/{1}", currentStarCount, REWARD_STANDARD);
			starBar.value = (float)currentStarCount / (float)REWARD_STANDARD;
		}
		else
		{
			EnableBottom(true);
		}
	}

	/// <summary>
	/// Hides every star, then lights the first count of them 0.3 seconds apart; count must not
	/// exceed starControll.Length. On any nonzero difficulty the third star also calls SetFinish.
	/// </summary>
	public IEnumerator SetStar(int count)
	{
		for(int a = 0 ; a < starControll.Length ; a++)
		{
			starControll[a].EnableStar(false);
		}

		for(int i = 0 ; i < count ; i++)
		{
			starControll[i].EnableStar(true);
			
			starControll[i].StartStarAni();

			if(i == 2 && Singleton<GlobalManager>.Instance.SelectDifficult != 0)
			{
				starControll[i].SetFinish();
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Performs the third-star SetFinish step of SetStar on its own, without the animation.
	/// </summary>
	private void SetSharePopup()
	{
		if(Singleton<GlobalManager>.Instance.SelectDifficult != 0)
		{
			starControll[2].SetFinish();
		}
	}

	/// <summary>
	/// Closing adds ClosePopup to the first popup tween's finish, so the popup closes after the
	/// reverse tween. Opening clears that list so an earlier close handler does not fire when the
	/// open tween ends.
	/// </summary>
	protected override void PlayTween(bool isFoward, bool isReset = false)
	{
		if(!isFoward)
		{
			if(popupTweens[0] != null)
			{
				EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
			}
		}
		else
		{
			popupTweens[0].onFinished.Clear();
		}

		base.PlayTween(isFoward, isReset);
	}

	public void CloseResultPopup()
	{
		PlayTween(false, false);
	}

	/// <summary>
	/// Showing is delayed 0.6 seconds through EnableDelay, which then calls ItemGuideAction; hiding
	/// is immediate.
	/// </summary>
	public void EnableBottom(bool onoff)
	{
		if(onoff)
		{
			Invoke("EnableDelay", 0.6f);
		}
		else
		{
			bottomObj.SetActive(onoff);
		}
	}

	private void EnableDelay()
	{
		bottomObj.SetActive(true);
		ItemGuideAction();
	}

	/// <summary>
	/// Escape acts like the home button, after unregistering from escape handling and stopping the
	/// gauge sound.
	/// </summary>
	protected override void EscFuncion()
	{
		Singleton<PopupManager>.Instance.DelEscape(this);
		Singleton<SoundManager>.Instance.StopGageUp();
		homeEvnet();
	}

	public void PlayRestartEffect()
	{
		// PlayForward followed by ResetToBeginning restarts the scale tween from its first frame.
		restartTweener.PlayForward();
		restartTweener.ResetToBeginning();
	}

	public void StopRestartEffect()
	{
		// Disabling the tween leaves its last scale in place, so the scale is set back to one by
		// hand.
		restartTweener.enabled = false;
		restartTweener.transform.localScale = Vector3.one;
	}

	public void OffShareReward()
	{
		shareImageObj.SetActive(false);
		StopRestartEffect();
	}
}
