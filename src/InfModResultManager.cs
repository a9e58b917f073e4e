/*
 * Result popup for the infinite mode. On show it compares the finished round and score with
 * records saved per difficulty through SecurityPlayerPrefs and stores any new record. It awards
 * gold reduced by what the stage's earlier clear record holds, then saves progress. A coroutine
 * counts the score and gold up on the labels, and a mouse press during that run jumps to the final
 * values through SkipScoreResult, which repeats the coroutine's closing steps. Button clicks are
 * forwarded to delegate fields, and the popup registers itself for escape handling while shown.
 */
using UnityEngine;
using System.Collections;
using System.IO;

//무한 결과 팝업
public class InfModResultManager : PopupBase
{
    //점수 라벨
    public UILabel scoreLabel;
    //최고 스테이지 라벨
    public UILabel highStageLabel;
    //현재 스테이지 라벨
    public UILabel currentStageLabel;
    //최고 점수 라벨
    public UILabel highScoreLabel;
    //획득 펠리콘 라벨
    public UILabel getPeliconLabel;
    //획득 골드 라벨
    public UILabel getGoldLabel;
    //골드 라벨
    public UILabel goldLabel;
    //광고 보고 코인 받기 라벨
    public UILabel continueGoldLabel;
    //라운드 표시 라벨
    public UILabel stageLabel;

    //새로운 스테이지 이펙트
    public NewEffect newRound;
    //새로운 스코어 이펙트
    public NewEffect newScore;


    //별 표시
    public StarControll[] starControll;


    //홈 버튼
    public UIEventListener homeListener;
    //다시 시작 버튼
    public UIEventListener reStartListener;

    //광고 보고 코인 받기 버튼
    public UIEventListener continueADListener;

    //추가 골드 주고 코인 받기 버튼
    public UIEventListener continueGoldListener;

    //상점 버튼
    public UIEventListener storeListener;

    //공유버튼
    public UIEventListener shareListener;

    //공유 이미지 
    public GameObject shareImageObj;

    //홈 버튼 이벤트
    public BunttonEvent homeEvnet;
    //다시 시작 이벤트
    public BunttonEvent reStartEvnet;
    //광고 이벤트
    public BunttonEvent continueADEvnet;
    //골드 이벤트
    public BunttonEvent continueGoldEvnet;
    //상점 이벤트
    public BunttonEvent storeEvnet;

    //공유 개봉박두 트윈
    public TweenScale sharreTweener;

    //점수 라벨 업데이트 시간
    private readonly float UP_SCORE_TIME = 1;
    //시간 보너스 라벨 업데이트 시간
    private readonly float UP_REMAINTIME_TIME = 1;
    //골드 라벨 업데이트 시간
    private readonly float UP_GOLD_TIME = 1;

    //3스타 기준
    private readonly int THREE_STAR_STANDARD = 35;
    //2스타 기준
    private readonly int TWO_STAR_STANDARD = 25;

    //스코어 표시 중 스코어 임시저장
    private int tempScore;
    //스코어 표시 중 시간 임시저장
    private int tempTime;

    //스코어 표시 중 보상 골드 임시저장
    private int tempGold;

    //스코어 표시중 클리어유무
    private bool tempClear;

    //스코어 코루틴 실행 여부
    private Coroutine displayCrt;

    //스코어 다 보여주고 실행시킬 이벤트
    private ActionDelegate skipDel;

    /// <summary>
    /// Source that StartShare downloads when the screenshot file is absent.
    /// </summary>
    private readonly string url = "https://lh3.googleusercontent.com/wfIzJLd8jDGw2SWaV7B9NUkUZuh3CpEphiCrYeqQ7LL-ssvKgf8ApgSxQ-HdI3k_s-A=w720-h310-rw";

    protected override void Awake()
    {
        base.Awake();
        homeListener.onClick = OnClickHome;
        reStartListener.onClick = OnClickReStart;
        continueADListener.onClick = OnClickContinueAD;
        continueGoldListener.onClick = OnClickContinueGold;
        storeListener.onClick = OnClickStore;
        shareListener.onClick = OnClickShare;
        // The continue cost label is filled once here, from infinityContinueGold as it stands when
        // the popup awakes.
        continueGoldLabel.text = Singleton<GlobalManager>.Instance.infinityContinueGold.ToString();
    }

    private void Update()
    {
        // displayCrt is non-null only between SetScore and the end or skip of the count-up, so a
        // press at any other time does nothing.
        if(Input.GetMouseButtonDown(0) && displayCrt != null)
        {
            //스코어 표시중에 마우스 누르면 스킵시키기
            SkipScoreResult();
        }
    }

    //상점 버튼 눌렀을때
    public void OnClickStore(GameObject go)
    {
        if (storeEvnet != null)
        {
            storeEvnet();
        }
    }

    //홈 버튼 눌렀을때
    public void OnClickHome(GameObject go)
    {
        if (homeEvnet != null)
        {
            homeEvnet();
        }
    }

    //재시작 버튼 눌렀을때
    public void OnClickReStart(GameObject go)
    {
        if (reStartEvnet != null)
            reStartEvnet();
        // Removes the escape registration added in ShowPopup, then counts the replay on the global
        // manager.
        Singleton<PopupManager>.Instance.DelEscape(this);
        Singleton<GlobalManager>.Instance.ReplayCount++;
    }

    //광고 버튼 눌렀을 때
    public void OnClickContinueAD(GameObject go)
    {
        if(continueADEvnet != null)
        {
            continueADEvnet();
        }
    }

    //골드 추가 버튼 눌렀을 때
    public void OnClickContinueGold(GameObject go)
    {
        if(continueGoldEvnet != null)
        {
            continueGoldEvnet();
        }
    }
    
    /// <summary>
    /// 공유버튼 눌렀을때
    /// </summary>
    /// <param name="go"></param>
    public void OnClickShare(GameObject go)
    {
        // The click is reported to the event controller and flagged on the global manager before
        // the share call is made.
        Singleton<Event_Controller>.Instance.Share_Click();
        Singleton<GlobalManager>.Instance.isClickShare = true;
        Singleton<MC_Controller>.Instance.share();
    }

    private IEnumerator StartShare()
    {
        string path = Application.persistentDataPath;
        // Cuts the last segment off the persistent data path, so the png is placed in that
        // folder's parent directory. strPath is the same path without its extension and is only
        // logged.
        path = path.Substring(0, path.LastIndexOf('/'));
        path = Path.Combine(path, "ScreenShot.png");
        Debug.Log("File.Exists : " + File.Exists(path));
        Debug.Log(path);
        string strPath = path.Substring(0, path.LastIndexOf("."));
        Debug.Log(strPath);
        // The download runs only when the file is missing, so an existing file is reused with no
        // request. The using block disposes the WWW after its bytes are written.
        if (!File.Exists(path))    // 파일이 있는지 체크
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            using (WWW www = new WWW(url))
            {
                yield return www;
                File.WriteAllBytes(path, www.bytes);
            }
        }
        yield return null;
    }

    private void ShareCheck()
    {
        // Hides the share image each time the popup is shown.
        shareImageObj.gameObject.SetActive(false);
    }

    public void ShowPopup(int curRound, int score, int gold, int changeCount, bool isClear, ActionDelegate del = null)
    {
        // Shows the balance before this run's gold is added further down. The coroutine refreshes
        // the label when it finishes.
        SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);
        continueADListener.gameObject.SetActive(false);
        continueGoldListener.gameObject.SetActive(false);
        newRound.OffEffect();
        newScore.OffEffect();
        base.ShowPopup();
        scoreLabel.text = string.Empty;
        getGoldLabel.text = string.Empty;
        getPeliconLabel.text = string.Empty;

        // Records are kept per difficulty. For example, difficulty 2 reads INF_HIGH_ROUND_2 and
        // INF_HIGH_SCORE_2, which default to 0 when nothing is stored.
        int highRound = SecurityPlayerPrefs.GetInt("INF_HIGH_ROUND_" + Singleton<GlobalManager>.Instance.SelectDifficult, 0);
        int highScore = SecurityPlayerPrefs.GetInt("INF_HIGH_SCORE_" + Singleton<GlobalManager>.Instance.SelectDifficult, 0);
        highStageLabel.text = highRound.ToString();
        highScoreLabel.text = highScore.ToString();
        currentStageLabel.text = curRound.ToString();
        getPeliconLabel.text = changeCount.ToString();

        // The share tween is reset and disabled here, then enabled below only when this run sets a
        // new round or score record.
        sharreTweener.ResetToBeginning();
        sharreTweener.enabled = false;

        bool isNewRound = false;
        bool isNewScore = false;
        // Uses a strict comparison, so tying a record neither saves it nor marks it new.
        if(curRound > highRound)
        {
            SecurityPlayerPrefs.SetInt("INF_HIGH_ROUND_" + Singleton<GlobalManager>.Instance.SelectDifficult, curRound);
            isNewRound = true;
            highStageLabel.text = curRound.ToString();
            sharreTweener.enabled = true;
        }
        if(score > highScore)
        {
            SecurityPlayerPrefs.SetInt("INF_HIGH_SCORE_" + Singleton<GlobalManager>.Instance.SelectDifficult, score);
            isNewScore = true;
            highScoreLabel.text = score.ToString();
            sharreTweener.enabled = true;
        }
        if(isNewRound || isNewScore)
        {
            if (Singleton<GlobalManager>.Instance.shareCount > 0)
            {
                sharreTweener.enabled = true;
            }
        }
        // Only gold above the stage's earlier clear record is paid out. For example, gold 120
        // against a stored 80 gives 40, and against a stored 150 gives -30, which is clamped to 0.
        // With no record the full amount is paid.
        int plusGold = gold;
        STAGECLEAR stageClear = Singleton<GlobalManager>.Instance.GetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage);
        if(stageClear != null)
        {
            plusGold -= stageClear.gold;
        }
        if(plusGold < 0)
        {
            plusGold = 0;
        }
        Singleton<GlobalManager>.Instance.UserGold += plusGold;
        // SetScore runs the coroutine up to its first yield at once, so the temp fields and skip
        // delegate are set before ShowPopup continues. curRound is passed in the remainTime slot.
        SetScore(curRound, score, plusGold, isNewRound, isNewScore, isClear, del);
        if (isNewScore)
        {
            newScore.SetFinish();
        }
        Singleton<GlobalManager>.Instance.AddTotalPelicon(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, changeCount);
        Singleton<GlobalManager>.Instance.AddTotalStar(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, 0);
        // Runs after plusGold was computed, so the deduction above used the clear record as it
        // stood before this call.
        Singleton<GlobalManager>.Instance.SetClearStage(Singleton<GlobalManager>.Instance.selectChapter, Singleton<GlobalManager>.Instance.selectStage, 0, score, gold);
        Singleton<GooglePlayMng>.Instance.ReportScore(Singleton<GlobalManager>.Instance.GetTotalScore(), Singleton<GlobalManager>.Instance.SelectDifficult);
        Singleton<GlobalManager>.Instance.DifficultSaveStage(Singleton<GlobalManager>.Instance.SelectDifficult.ToString());
        Singleton<GlobalManager>.Instance.SaveData();
        ShareCheck();        
        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    public void SetGoldLabel(int gold)
    {
        goldLabel.text = gold.ToString();
    }

    public void SetScore(int remainTime, int score, int getGold, bool isNewRound, bool isNewScore , bool isClear, ActionDelegate del = null)
    {
        // Keeps the handle so that Update and SkipScoreResult can tell a count-up is running and
        // stop it.
        displayCrt = StartCoroutine(StartDisplayScore(remainTime, score, getGold, isNewRound, isNewScore, isClear, del));
    }
    IEnumerator StartDisplayScore(int remainTime, int score, int getGold, bool isNewRound, bool isNewScore, bool isClear, ActionDelegate del = null)
    {
        float t = 0.0f;

        int displayScore = 0;
        int displayTime = 0;
        int displayGold = 0;

        // Final values and the completion delegate are copied into fields, so SkipScoreResult can
        // show them if the coroutine is stopped partway.
        tempScore = score;
        tempTime = remainTime;

        tempGold = getGold;
        skipDel = del;
        tempClear = isClear;
        //시간 표시
        while (t <= UP_REMAINTIME_TIME)
        {
            // t advances by frame time divided by the duration, so with a duration of 1 this phase
            // lasts about one second. It writes no label and only delays the new-round effect.
            t += Time.deltaTime / UP_REMAINTIME_TIME;
            displayTime = (int)Mathf.Lerp(0, remainTime, t);
            yield return null;
        }
        if (isNewRound)
        {
            newRound.PlayEffect();
        }


        //t초기화
        t = 0.0f;
        // 정수만큼 累算加算
        while (t <= UP_SCORE_TIME)
        {
            // Mathf.Lerp clamps t to 1, and the loop exits once t passes 1. At 60 frames per
            // second a one-second run takes about 60 steps.
            t += Time.deltaTime / UP_SCORE_TIME;
            displayScore = (int)Mathf.Lerp(0, score, t);
            scoreLabel.text = displayScore.ToString("#,###");
            yield return null;
        }
        //끝으로 최종 값에 설정
        displayScore = score;
        // Writes the exact final score after the loop. The "#,###" format groups thousands, so
        // 12345 shows as 12,345, and it prints nothing for 0.
        scoreLabel.text = displayScore.ToString("#,###");
        if (isNewScore)
        {
            newScore.PlayEffect();
        }
        t = 0.0f;
        // Zero or negative gold skips the count-up and is written with plain ToString, so 0 shows
        // as 0 rather than the empty text "#,###" would give.
        if (getGold <= 0)
            getGoldLabel.text = getGold.ToString();
        else
        {
            // 정수만큼 累算加算
            while (t <= UP_GOLD_TIME)
            {
                t += Time.deltaTime / UP_GOLD_TIME;
                displayGold = (int)Mathf.Lerp(0, getGold, t);
                getGoldLabel.text = displayGold.ToString("#,###");
                yield return null;
            }
        }

        //끝으로 최종 값에 설정
        SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);
        // Cleared before the closing steps, so a mouse press from here on no longer triggers a
        // skip.
        displayCrt = null;
        // The gold continue button is enabled only if continuing is allowed, the run was not
        // cleared, and the balance covers infinityContinueGold.
        if (Singleton<GlobalManager>.Instance.IsContinue() && !isClear && Singleton<GlobalManager>.Instance.UserGold >= Singleton<GlobalManager>.Instance.infinityContinueGold)
        {
            continueGoldListener.gameObject.GetComponent<UIButton>().isEnabled = true;
        }
        Singleton<GlobalManager>.Instance.CheckNewCharacter();
        // del runs last, after every label shows its final value.
        if(del != null)
        {
            del();
        }


    }

    //스코어 스킵
    public void SkipScoreResult()
    {
        // Called from Update while displayCrt is set. It stops the count-up, writes the stored
        // final values and repeats the coroutine's closing steps, so the delegate still runs once.
        StopCoroutine(displayCrt);
        displayCrt = null;
        scoreLabel.text = tempScore.ToString("#,###");
        getGoldLabel.text = tempGold.ToString();
        tempScore = 0;
        tempTime = 0;
        tempGold = 0;
        SetGoldLabel(Singleton<GlobalManager>.Instance.UserGold);
        if (Singleton<GlobalManager>.Instance.IsContinue() && !tempClear && Singleton<GlobalManager>.Instance.UserGold >= Singleton<GlobalManager>.Instance.infinityContinueGold)
        {
            continueGoldListener.gameObject.GetComponent<UIButton>().isEnabled = true;
        }
        Singleton<GlobalManager>.Instance.CheckNewCharacter();
        if (skipDel != null)
        {
            skipDel();
        }
        // Cleared so the same delegate cannot run again on a later skip.
        skipDel = null;
    }

    //별 표시
    public IEnumerator SetStar(int count)
    {
        // Turns every star off first, then lights the first count stars 0.3 seconds apart. count
        // must not exceed starControll.Length, or the indexing throws.
        for(int i  = 0; i < starControll.Length; i++)
        {
            starControll[i].EnableStar(false);
        }
        for (int i = 0; i < count; i++)
        {
            starControll[i].EnableStar(true);
            starControll[i].StartStarAni();
            yield return new WaitForSeconds(0.3f);
        }
    }

    //Tween추가 인터벌 설정
    protected override void PlayTween(bool isFoward, bool isReset = false)
    {        
        if (!isFoward)
        {            
            // Closing hooks ClosePopup to the first tween's finish, and opening clears it, so the
            // close fires only after a reverse play.
            if (popupTweens[0] != null)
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
        // Plays the popup tween backwards, which closes the popup when it finishes.
        PlayTween(false);
    }    

    //ESC기능
    protected override void EscFuncion()
    {
        // Escape removes the registration and then behaves like the home button.
        Singleton<PopupManager>.Instance.DelEscape(this);
        homeEvnet();
    }

}
