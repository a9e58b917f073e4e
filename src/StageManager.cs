/*
 * Runs the stage-select screen, with one scrolling page and one marker for each chapter in
 * JsonDataManager.chapterDic, all built from Resources prefabs in Awake. Whenever UICenterOnChild
 * centers a page, OnCenterItem turns every marker off, records that chapter in GlobalManager,
 * loads its background and lights its marker. Awake builds the chapters and jumps to the last one
 * played; Start then wires the popups' gold refresh and fills the top labels. Escape leaves for
 * the Login scene unless a popup handles it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{
    public UIGrid grid;
    public UIPanel stageParent;
    public UIGrid chapterGrid;
    public UILabel goldLabel;
    public UILabel totalPelliconLabel;

    public UITexture backTexture;

    public UIEventListener homeEvent;
    public UIEventListener shopEvent;


    public BuyStartPopup startPopup;
    public StorePopup storePopup;
    public OptionPopup optionPopup;

    public StarControll[] chapterCon;

    public ChapterGenerate[] chaptergen;

    private UICenterOnChild centerCild;
    private UIScrollView scrollView;

    public int chapter;

    public void Awake()
    {
        Singleton<LoadingPopup>.Instance.EnablePopup(false);

        centerCild = grid.GetComponent<UICenterOnChild>();
        scrollView = grid.GetComponentInParent<UIScrollView>();

        homeEvent.onClick = OnClickHome;
        shopEvent.onClick = OnClickShop;

        storePopup.goldRefleshAction = RefleshUserGold;

        // Set before CreateChapter; the first jump still calls OnCenterItem directly, because it
        // moves the panel by hand instead of going through this component.
        centerCild.onCenter = OnCenterItem;

        CreateChapter();
    }

    private void OnCenterItem(GameObject centeredObject)
    {
        // A destroyed Unity object compares equal to null, so a destroyed page stops here.
        if (centeredObject.Equals(null))
        {
            return;
        }

        for (int _iter = 0; _iter < chapterCon.Length; _iter++)
        {
            chapterCon[_iter].EnableStar(false);
        }

        ChapterGenerate chap = centeredObject.GetComponent<ChapterGenerate>();
        if (chap == null)
        {
            return;
        }

        LoadChapterData(chap.chapterNum);
        // chapterNum counts from 1 while the array counts from 0, so chapter 3 lights
        // chapterCon[2].
        chapterCon[chap.chapterNum - 1].EnableStar(true);
    }
    private void OnClickHome(GameObject go)
    {
        SceneManager.LoadScene("Login");
    }
    private void OnClickShop(GameObject go)
    {
        // The shop hides the top labels; the store's goldRefleshAction, RefleshUserGold, shows
        // them again.
        storePopup.ShowPopup(0);
        EnableTopPanel(false);
    }

    // Use this for initialization
    public void Start()
    {
        startPopup.refleshGold = RefleshUserGold;
        startPopup.OnEnablePopup(false);
        storePopup.OnEnablePopup(false);
        optionPopup.OnEnablePopup(false);
        RefleshUserGold();
        TotalPelicon();
        Singleton<SoundManager>.Instance.PlayBGM(BGM_SOUND_TYPE.STAGE_SELECT);
        Debug.Log(Singleton<GlobalManager>.Instance.GetTotalStar());
    }

    private void LoadChapterData(int _chapter)
    {
        // A chapter number missing from chapterDic throws KeyNotFoundException here.
        ChapterInfo newChapter = Singleton<JsonDataManager>.Instance.chapterDic[_chapter];

        Singleton<GlobalManager>.Instance.selectChapter = _chapter;
        // A chapterPic of sea loads BackGround/sea; a missing or non-texture resource leaves
        // mainTexture null.
        backTexture.mainTexture = Resources.Load(string.Format("BackGround/{0}", newChapter.chapterPic)) as Texture;
    }

    public void CreateChapter()
    {
        int _len = Singleton<JsonDataManager>.Instance.chapterDic.Count;
        chaptergen = new ChapterGenerate[_len];
        GameObject original = Resources.Load("Stage/Chapter") as GameObject;

        for (int _iter = 0; _iter < _len; _iter++)
        {
            GameObject newObj = Object.Instantiate(original);

            newObj.name = string.Format("Chapter_{0}", _iter + 1);
            // The parent is set first so the zero position and unit scale are relative to the
            // grid.
            newObj.transform.parent = grid.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            ChapterGenerate component = newObj.GetComponent<ChapterGenerate>();
            // Each chapter spans 20 stages: index 0 gets stages 1 to 20 as chapter 1, and index 2
            // gets 41 to 60 as chapter 3.
            component.SetStageGenerate((_iter * 20) + 1, (_iter + 1) * 20, _iter + 1, this.ShowPopup);
            chaptergen[_iter] = component;
        }

        grid.Reposition();
        // Markers are built only after the pages are laid out, because SelectLastChapter reads
        // page positions and OnCenterItem needs chapterCon filled.
        CreateChapterSelect(_len);
    }

    public void CreateChapterSelect(int count)
    {
        chapterCon = new StarControll[count];
        GameObject original = Resources.Load("Stage/ChapterMark") as GameObject;

        for (int _iter = 0; _iter < count; _iter++)
        {
            GameObject newObj = Object.Instantiate(original);

            newObj.name = string.Format("Chapter_{0}", _iter + 1);
            newObj.transform.parent = chapterGrid.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            StarControll component = newObj.GetComponent<StarControll>();
            component.EnableStar(false);

            chapterCon[_iter] = component;
        }
        chapterGrid.Reposition();

        // LastChapter counts from 1; subtracting one gives an index, and 0 or below becomes 0.
        int lastChapter = Singleton<GlobalManager>.Instance.LastChapter() - 1;

        SelectLastChapter(lastChapter < 0 ? 0 : lastChapter);
    }

    private void SelectLastChapter(int chapterNum)
    {
        var pagePosition = chaptergen[chapterNum].transform.localPosition;

        // The clip offset and the panel x move by equal and opposite amounts, so the chosen page
        // appears in view without a scroll animation.
        scrollView.panel.clipOffset = pagePosition;
        scrollView.transform.localPosition = new Vector3(-pagePosition.x, pagePosition.y, pagePosition.z);
        OnCenterItem(chaptergen[chapterNum].gameObject);
    }

    private void ShowPopup(int stage, int starCount)
    {
        startPopup.ShowPopup(stage, starCount);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            // False means no popup handled Escape, so the loading popup is shown before Login
            // loads.
            if (Singleton<PopupManager>.Instance.EscapeFuncion() == false)
            {
                Singleton<LoadingPopup>.Instance.EnablePopup(true);
                SceneManager.LoadScene("Login");
            }
        }
    }
    private void OnClickExitConfirm()
    {
        Application.Quit();
    }
    private void RefleshUserGold()
    {
        goldLabel.text = Singleton<GlobalManager>.Instance.UserGold.ToString();
        EnableTopPanel(true);
    }
    private void TotalPelicon()
    {
        totalPelliconLabel.text = Singleton<GlobalManager>.Instance.TotalPelicon.ToString();
    }

    public void EnableTopPanel(bool onoff)
    {
        goldLabel.transform.parent.gameObject.SetActive(onoff);
        totalPelliconLabel.transform.parent.gameObject.SetActive(onoff);
    }
}
