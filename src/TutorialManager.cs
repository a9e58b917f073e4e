/*
 * Drives a scripted tile-board tutorial as a linear state machine over TUTORIAL_STEP. Awake wires
 * the drag board and back board to this class's state and hint lookups, and Start builds the board
 * and enters STEP_1. Each step sets up spotlights, arrows and speech, then advances in one of
 * three ways: when a speech ends (NextStep), when the player taps the correct tile
 * (OnClickTileEvent), or when the capture coroutine finishes. Captures run through
 * StartClearEffect, which counts down the boards and plays one effect per direction. It then
 * advances if cells remain queued or the board is cleared.
 */
using LitJson.Extensions;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    public UIPanel effectPanel;

    public UIButton hintButton;
    public UIButton addTimeButton;
    public UIButton boardCountButton;

    public BackBoardManager backBoardManager;
    public CoreManager coreMng;
    public MissionBoard missionBoard;
    public DragBoard dragBoard;
    public SpeachManager speachMng;
    public SpotMng spotMng;
    public UIPanel SpotPanel;
    public UILabel boardCountLabel;
    public UILabel minBoardCountLabel;

    /// <summary>
    /// The shown code only sets this to NONE; GetState hands it to the drag and back boards through
    /// delegates.
    /// </summary>
    [HideInInspector]
    private GAME_STATE gameState;

    [HideInInspector]
    public int boardCount;

    /// <summary>
    /// currBoardCount counts down from maxBoardCount by one per capture, and LoadMapData resets
    /// both for each map.
    /// </summary>
    private int currBoardCount;
    private int maxBoardCount;

    private TUTORIAL_STEP currStep;

    public GameObject chanceObj;

    /// <summary>
    /// Running total of ENEMY cells converted on the current map, shown by the mission board and
    /// reset to zero per map.
    /// </summary>
    private int currChangeCharacter = 0;


    /// <summary>
    /// Format pattern for effect prefab paths under Resources; the placeholder receives a direction
    /// name.
    /// </summary>
    private readonly string EFFECT_NAME = "Fx/MagicNovaBlue_{0}";

    /// <summary>
    /// Tile of the last correct tap. The capture steps read these, so OnClickTileEvent must store
    /// them before it advances.
    /// </summary>
    private int _width;
    private int _height;

    protected void Awake()
    {
        LoadingPopup.Instance.EnablePopup(false);
        JsonDataManager.Instance.OnLoadJsonData();

        // Replaces any inspector-assigned CoreManager with a fresh one; the three Init calls
        // prepare it before any capture check runs.
        coreMng = new CoreManager();
        coreMng.InitDirection();
        coreMng.InitGainCell();
        coreMng.InitVerification();

        // Delegates let the drag board find drop targets and read game state without holding a
        // reference back to this manager.
        dragBoard.blockInspector = backBoardManager.FindNearTarget;
        dragBoard.getState = GetState;
        dragBoard.SetCharacter(GlobalManager.Instance.GetCharacterKind);

        backBoardManager.getState = GetState;
        backBoardManager.setMissionCharater = missionBoard.SetCharacter;

        speachMng.AllSpeachClose();
        spotMng.EnableSpot(false);

        TargetInfo.Instance.DisableInfo();

    }

    public void Start()
    {
        // Tile taps are routed to OnClickTileEvent, which advances only on the correct tile.
        backBoardManager.CreateBackBoard(OnClickTileEvent);

        // Dragging stays off until TutorialUserStep enables the collider for a tap step.
        dragBoard.SetCollinderEnable(false);
        dragBoard.IsTutorial = true;

        StartGame();

        // The start event is sent only while the saved isTutorial flag is false.
        if (!GlobalManager.Instance.SaveCloudData.isTutorial)
        {
            Event_Controller.Instance.Tutorial("Start");
        }


        // Each target effect's end callback bumps the mission label, via ChangeMissionCount.
        TargetEffectManager.Instance.SetEndDelegate(ChangeMissionCount);
    }

    private void StartGame()
    {
        backBoardManager.SetEnemySpriteName();
        backBoardManager.ClearReturnStack();

        // Map 10000 loads first; maps 10001, 10002 and 10003 follow at STEP_7, STEP_12 and
        // STEP_17.
        LoadMapData(10000);

        currStep = TUTORIAL_STEP.STEP_1;
        TutorialStep(currStep);
    }

    public void TutorialStep(TUTORIAL_STEP step)
    {
        // Only TutorialUserStep fills this, through its ref parameter.
        GenerateBackBoard[] boards = null;

        switch (step)
        {
            case TUTORIAL_STEP.STEP_1:

                spotMng.CloseArrow();
                spotMng.EnableSpot(false);
                spotMng.SetEnableSprite(false);

                // Passing NextStep as the speech callback makes the step advance by itself once
                // the dialog ends.
                speachMng.StepSpeach(step, NextStep);

                break;
            case TUTORIAL_STEP.STEP_2:

                spotMng.ResetSpot();
                spotMng.EnableSpot(false);

                speachMng.StepSpeach(step, NextStep);

                break;

            case TUTORIAL_STEP.STEP_3:

                // No speech callback is passed here, so this step advances only through
                // OnClickTileEvent when the player taps the hinted tile.
                TutorialUserStep(ref boards, step);
                spotMng.ResetSpot();
                spotMng.EnableSpot(false);

                break;

            case TUTORIAL_STEP.STEP_4:

                spotMng.EnableSpot(true);
                spotMng.OnEnableArrow(new Vector2(0, 120), ARROW_DIRECTION.HORIZONATAL);

                speachMng.StepSpeach(step, NextStep);

                spotMng.OnEnableFingerSprite(false);

                // Pairs with the SetPanelDepth(10) call made in the preceding user step.
                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_5:

                spotMng.CloseArrow();
                spotMng.EnableSpot(false);


                // Uses the tile saved by OnClickTileEvent. The coroutine advances the step itself,
                // so no speech callback is given.
                StartCoroutine(StartClearEffect(_width, _height));

                speachMng.AllSpeachClose();

                boards = null;
                break;

            case TUTORIAL_STEP.STEP_6:

                spotMng.EnableSpot(false);
                // Dragging is disabled between rounds; the next TutorialUserStep turns it back on.
                dragBoard.SetCollinderEnable(false);
                speachMng.StepSpeach(step, NextStep);

                break;

            case TUTORIAL_STEP.STEP_7:

                // A new map also resets the board count and the mission counter through
                // LoadMapData.
                LoadMapData(10001);

                spotMng.EnableSpot(false);

                speachMng.StepSpeach(step, NextStep);
                break;

            case TUTORIAL_STEP.STEP_8:

                TutorialUserStep(ref boards, step);
                spotMng.ResetSpot();
                spotMng.EnableSpot(false);

                break;

            case TUTORIAL_STEP.STEP_9:


                spotMng.EnableSpot(true);
                spotMng.OnEnableArrow(new Vector2(0, 120), ARROW_DIRECTION.VERTICAL);

                speachMng.StepSpeach(step, NextStep);

                spotMng.OnEnableFingerSprite(false);

                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_10:

                spotMng.CloseArrow();
                spotMng.EnableSpot(false);


                StartCoroutine(StartClearEffect(_width, _height));

                spotMng.OnEnableFingerSprite(false);
                speachMng.AllSpeachClose();

                boards = null;

                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_11:

                spotMng.EnableSpot(false);
                dragBoard.SetCollinderEnable(false);
                speachMng.StepSpeach(step, NextStep);

                break;

            case TUTORIAL_STEP.STEP_12:

                LoadMapData(10002);

                spotMng.EnableSpot(false);

                speachMng.StepSpeach(step, NextStep);
                break;

            case TUTORIAL_STEP.STEP_13:

                TutorialUserStep(ref boards, step);
                spotMng.ResetSpot();
                spotMng.EnableSpot(false);

                break;

            case TUTORIAL_STEP.STEP_14:


                spotMng.EnableSpot(true);
                spotMng.OnEnableArrow(new Vector2(0, 120), ARROW_DIRECTION.HORIZONATAL);
                spotMng.OnEnableArrow(new Vector2(0, 120), ARROW_DIRECTION.VERTICAL);

                speachMng.StepSpeach(step, NextStep);

                spotMng.OnEnableFingerSprite(false);

                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_15:


                spotMng.CloseArrow();
                spotMng.EnableSpot(false);


                StartCoroutine(StartClearEffect(_width, _height));

                spotMng.OnEnableFingerSprite(false);
                speachMng.AllSpeachClose();

                boards = null;
                dragBoard.ResetPanelDepth();
                break;
            case TUTORIAL_STEP.STEP_16:

                speachMng.StepSpeach(step, NextStep);
                break;

            case TUTORIAL_STEP.STEP_17:

                LoadMapData(10003);

                spotMng.EnableSpot(false);

                speachMng.StepSpeach(step, NextStep);

                // A board hint is shown, with index 0, only when HintCount2 reports at least one.
                if (backBoardManager.HintCount2() > 0)
                {
                    backBoardManager.ShowBoardHint2(0);
                }

                break;

            case TUTORIAL_STEP.STEP_18:

                TutorialUserStep(ref boards, step);

                spotMng.ResetSpot();
                spotMng.EnableSpot(false);

                break;

            case TUTORIAL_STEP.STEP_19:

                spotMng.EnableSpot(true);
                spotMng.OnEnableArrow(new Vector3(-60f, -150f), ARROW_DIRECTION.HORIZONATAL);
                speachMng.StepSpeach(step, NextStep);

                spotMng.OnEnableFingerSprite(false);
                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_20:

                spotMng.EnableSpot(false);
                spotMng.CloseArrow();
                StartCoroutine(StartClearEffect(_width, _height));
                speachMng.AllSpeachClose();
                dragBoard.ResetPanelDepth();

                break;

            case TUTORIAL_STEP.STEP_21:

                spotMng.EnableSpot(true);
                spotMng.OnEnableArrow(new Vector3(-260f, 45f), ARROW_DIRECTION.VERTICAL);
                speachMng.StepSpeach(step, NextStep);

                spotMng.OnEnableFingerSprite(false);
                dragBoard.ResetPanelDepth();
                break;

            case TUTORIAL_STEP.STEP_22:

                spotMng.EnableSpot(false);

                // Takes a cell from coreMng's queue and captures from it instead of the last tap.
                // With an empty queue no effect runs, and this step does not advance by itself.
                if (coreMng.GetQueueCount() != 0)
                {
                    GenerateBackBoard target = coreMng.GetDequeueCell();
                    StartCoroutine(StartClearEffect(target.Width, target.Height));
                }

                speachMng.AllSpeachClose();
                break;

            case TUTORIAL_STEP.STEP_23:

                spotMng.EnableSpot(false);
                // Runs the capture again from the last tapped tile, and the coroutine advances to
                // STEP_24.
                StartCoroutine(StartClearEffect(_width, _height));
                break;

            case TUTORIAL_STEP.STEP_24:

                spotMng.EnableSpot(false);
                dragBoard.SetCollinderEnable(false);
                speachMng.StepSpeach(step, NextStep);
                break;

            case TUTORIAL_STEP.END:

                spotMng.EnableSpot(false);

                // END's speech callback is EndTutorial, which records success and leaves the
                // scene.
                speachMng.StepSpeach(step, EndTutorial);
                break;
        }
    }

    /// <summary>
    /// Shows a horizontal arrow, waits two seconds, then swaps to a vertical arrow at another
    /// position. It only runs when started with StartCoroutine.
    /// </summary>
    private IEnumerator Link()
    {
        spotMng.OnEnableArrow(new Vector3(-10f, -150f), ARROW_DIRECTION.HORIZONATAL);
        yield return new WaitForSeconds(2f);

        spotMng.CloseArrow();

        spotMng.OnEnableArrow(new Vector3(-280f, 45f), ARROW_DIRECTION.VERTICAL);
    }

    /// <summary>
    /// Prepares a step where the player must tap. It spotlights every hint board, raises the drag
    /// board panel, enables its collider and places the finger tween above the first hint.
    /// </summary>
    public void TutorialUserStep(ref GenerateBackBoard[] boards, TUTORIAL_STEP step)
    {
        spotMng.ResetSpot();
        spotMng.EnableSpot(true);
        dragBoard.SetPanelDepth(10);
        dragBoard.SetCollinderEnable(true);

        // Turning the GameObject off and on again runs any OnDisable and OnEnable handlers it has.
        dragBoard.gameObject.SetActive(false);
        dragBoard.gameObject.SetActive(true);

        spotMng.OnEnableFingerSprite(true);
        backBoardManager.HintCount();
        backBoardManager.ShowGuide();

        // boards is passed by ref, so the caller receives the hint array.
        boards = backBoardManager.GetHintArray();

        foreach (GenerateBackBoard board in boards)
        {
            spotMng.SetSpot(board.transform.parent, board.gameObject);
        }

        // Requires at least one hint board, since an empty array throws here. Example: a hint at
        // local y -100 puts the tween at y 184.
        Vector3 tweenPos = boards[0].transform.localPosition;
        tweenPos.y += 284f;

        // Point Panel

        spotMng.SetTweenPosition(tweenPos);

        // A null callback means the end of the speech does not advance; only OnClickTileEvent
        // does.
        speachMng.StepSpeach(step, null);
    }

    /// <summary>
    /// Marks the hint boards as TUTORIAL and spotlights them, together with every non-NONE grid
    /// cell. It then speaks using the given callback.
    /// </summary>
    public void SetArrowTutorial(ref GenerateBackBoard[] boards, TUTORIAL_STEP step, NextStepDeleage NextStep)
    {
        spotMng.EnableSpot(true);
        backBoardManager.HintCount();

        boards = backBoardManager.GetHintArray();

        // Spot Panel
        foreach (GenerateBackBoard board in boards)
        {
            board.SetBackBoard(BACK_BOARD_TYPE.TUTORIAL);

            spotMng.SetSpot(board.transform.parent, board.gameObject);
        }

        GenerateBackBoard currBoard;

        GenerateBackBoard[,] arr = backBoardManager.backBoard;

        // Dimension 0 is iterated as rows and dimension 1 as columns, so every cell is visited
        // once.
        int row = arr.GetLength(0);
        int col = arr.GetLength(1);

        for (int i = 0; i < row; i++)
        {
            for (int z = 0; z < col; z++)
            {
                currBoard = arr[i, z];

                if (currBoard.CurrType == PROPERTY_TYPE.NONE)
                {
                    continue;
                }

                spotMng.SetSpot(currBoard.transform.parent, currBoard.gameObject);
            }
        }


        speachMng.StepSpeach(step, NextStep);
    }

    /// <summary>
    /// Increments the enum's underlying value, so the step after one with value n is whichever
    /// member has value n+1.
    /// </summary>
    public void NextStep()
    {
        currStep++;
        TutorialStep(currStep);
    }

    /// <summary>
    /// Records completion before loading the scene named by GlobalManager, because the load
    /// replaces this scene.
    /// </summary>
    public void EndTutorial()
    {
        GlobalManager.Instance.SuccessTutorial();

        SceneManager.LoadScene(GlobalManager.Instance.getCurrSeceneName);
    }

    /// <summary>
    /// LoadMapData
    /// </summary>
    public void LoadMapData(int stageNum)
    {
        // Each map starts with an empty capture queue, so STEP_22 dequeues a cell of its own round.
        coreMng.ClearQueue();
        // Taps on the loaded map are also routed to OnClickTileEvent.
        backBoardManager.LoadTutorialMapData(stageNum, OnClickTileEvent);

        // BoardCount
        maxBoardCount = backBoardManager.GetMapdata.boardCount;
        // Example: boardCount 3 shows 3 here; after one capture, StartClearEffect shows 2, and
        // 1/min on the other label.
        currBoardCount = maxBoardCount;
        
        boardCountLabel.text = currBoardCount .ToString();

        // Mission Board
        missionBoard.TargetNum = backBoardManager.GetTutorialChnageCount(stageNum); ;
       
        // Each map starts its converted-enemy count at zero on the mission board.
        currChangeCharacter = 0;
        missionBoard.SetLabel(currChangeCharacter);
    }

    public void OnClickTileEvent(int width, int height, bool correct = false)
    {
        // Taps rejected by CheckCurrect are ignored, so the tutorial cannot move on from a wrong
        // tile.
        if (!backBoardManager.CheckCurrect(width, height))
        {
            return;
        }

        _width = width;
        _height = height;

        // A correct tap ends a user step, and the next step's arrow and capture use the stored
        // coordinates.
        currStep++;
        TutorialStep(currStep);
    }

    public void SetBoardCountLabel(int currBoardCount, int minBoardCount)
    {
        // Shows used boards over the minimum. Example: 1/2 after the first capture on a map with
        // minBoardcount 2.
        minBoardCountLabel.text = string.Format("{0}/{1}", currBoardCount, minBoardCount);
    }

    protected GAME_STATE GetState()
    {
        return gameState;
    }

    IEnumerator StartClearEffect(int width, int height)
    {
        // Each capture spends one board. Example: with maxBoardCount 3, the first capture sets 2
        // and the label 1/min.
        currBoardCount--;
        SetBoardCountLabel(maxBoardCount - currBoardCount, backBoardManager.GetMapdata.minBoardcount);
        boardCountLabel.text = currBoardCount.ToString();

        // Waits for every direction's effect before deciding how to advance.
        yield return StartCoroutine(InspectionCellEffect(width, height));

        // The body always exits the coroutine, so this acts as an if: pending queued cells advance
        // the step and skip the clear check.
        while (coreMng.GetQueueCount() != 0)
        {
            currStep++;
            TutorialStep(currStep);

            yield break;
        }

        gameState = GAME_STATE.NONE;

        // With nothing queued and the board not cleared, the step stays where it is.
        if (backBoardManager.GameClear())
        {
            currStep++;
            TutorialStep(currStep);
        }

        yield break;
        }

    /// <summary>
    /// Checks each DIRECTION_TYPE from HORIZONATAL to DIAGONAL_2 in enum order for MINE captures
    /// around the tile. Each direction with gained cells plays GainCellEffect and then a 0.4 s
    /// pause.
    /// </summary>
    private IEnumerator InspectionCellEffect(int _width, int _height)
    {
        // 아이템 체크
        for (DIRECTION_TYPE type = DIRECTION_TYPE.HORIZONATAL; type <= DIRECTION_TYPE.DIAGONAL_2; type++)
        {
            // Fills coreMng's gain and target lists, which are read by GetListCount and the
            // arrays. GainCellEffect clears them at its end, so the next direction starts empty.
            coreMng.PropertyType(_width, _height,
                                 PROPERTY_TYPE.MINE,
                                 type,
                                 backBoardManager.backBoard,
                                 backBoardManager.width,
                                 backBoardManager.height);

            if (coreMng.GetListCount() > 0)
            {

                yield return GainCellEffect(type, coreMng.GetGainCellArray(), coreMng.GetTargetCell());
                yield return new WaitForSeconds(0.4f);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Animates one capture. Target cells flash, a direction effect spawns, gained cells flash and
    /// change, and target cells revert to MINE, taking about 1.3 s plus a frame.
    /// </summary>
    protected IEnumerator GainCellEffect(DIRECTION_TYPE type, GenerateBackBoard[] board, GenerateBackBoard[] tagetBoard)
    {
        SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.SUMMON);
        // Counts only the ENEMY cells in this capture.
        int enemyCount = 0;

        // 변하는 적 숫자 카운팅
        foreach (GenerateBackBoard baord in board)
        {
            if (baord.CurrType == PROPERTY_TYPE.ENEMY)
            {
                enemyCount++;
            }
        }

        // Example: three gained cells, two of them ENEMY, add 2 to the mission counter.
        currChangeCharacter += enemyCount;

        // 변하는 마크
        foreach (GenerateBackBoard target in tagetBoard)
        {
            target.SetBackBoard(BACK_BOARD_TYPE.MINE_EFFECT);
        }

        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.COMBO);

        // 카운팅 스프라이트 : 흡수 이펙트 : 이펙트 이름
        string effectStr = string.Empty;
        switch (type)
        {
            case DIRECTION_TYPE.VERTICAL:
                // The straight directions format their enum name into the path, while the
                // diagonals use fixed names.
                effectStr = string.Format(EFFECT_NAME, type);
                break;
            case DIRECTION_TYPE.HORIZONATAL:
                effectStr = string.Format(EFFECT_NAME, type);
                break;
            case DIRECTION_TYPE.DIAGONAL_1:
                effectStr = string.Format(EFFECT_NAME, "CROSS");
                break;
            case DIRECTION_TYPE.DIAGONAL_2:
                effectStr = string.Format(EFFECT_NAME, "CROSS_R");
                break;
        }

        // The resource at effectStr must exist and be a GameObject, or the following lines cannot
        // place it.
        GameObject effectObj = Instantiate(Resources.Load(effectStr)) as GameObject;
        effectObj.transform.parent = effectPanel.transform;
        // Scales with BoardSize; for example, BoardSize 1.5 gives a scale of 1.2.
        effectObj.transform.localScale = Vector3.one * 0.8f * backBoardManager.BoardSize;
        // Needs at least two target cells, because the effect is placed on the second one.
        effectObj.transform.localPosition = tagetBoard[1].transform.localPosition;

        yield return new WaitForSeconds(0.3f);

        foreach (GenerateBackBoard baord in board)
        {
            baord.SetBackBoard(BACK_BOARD_TYPE.ENEMY_EFFECT);
        }

        SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CHANGE);
        yield return new WaitForSeconds(0.5f);

        // Effect Type
        foreach (GenerateBackBoard target in tagetBoard)
        {
            target.SetBackBoard(BACK_BOARD_TYPE.MINE);
        }

        foreach (GenerateBackBoard baord in board)
        {
            // Only cells reporting IsGetPeli spawn a target effect, whose end callback then
            // updates the mission label.
            if (baord.IsGetPeli())
            {

                baord.OnAddPeliconEffect();
                TargetEffectManager.Instance.SetEffect(baord.transform);
            }

            baord.SetChange();

        }

        SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.EFFECT_TARGET);

        foreach (GenerateBackBoard baord in board)
        {
            if ((int)baord.CurrType < 10 || baord.CurrType == PROPERTY_TYPE.DUMMY)
            {
                baord.SetBackBoard(BACK_BOARD_TYPE.MINE);
            }
        }

        // Clearing coreMng's lists here leaves them empty for the next direction checked in
        // InspectionCellEffect.
        Destroy(effectObj);
        coreMng.ClearTargetList();
        coreMng.ClearTargetCheckList();
        coreMng.ResetGainCellList();
        yield return null;
    }

    /// <summary>
    /// Registered in Start as TargetEffectManager's end delegate, so it runs once per finished
    /// target effect.
    /// </summary>
    public void ChangeMissionCount()
    {
        missionBoard.ChangeLabelCount();
    }
}
