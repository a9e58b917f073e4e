/*
 * Keeps a fixed 10 by 10 pool of board tiles, fills the top-left width by height part of it from
 * stage map data held by JsonDataManager, and hides the rest, alongside a tile-dragging item and a
 * skill button. BackBoardManager must run CreateBackBoard once before any load, after which
 * ResetBackBoard, LoadMapData or LoadTutorialMapData pick a round, resize the grid and push each
 * cell value into its tile. Tiles call SaveReturnMap through a delegate, so the undo stack holds
 * snapshots that LoadReturnMap can replay. DragBoard clones itself when dragged, asks a delegate
 * for the tile under its sprite, previews a guide line there while moving and places the character
 * on release. CharacterSkill binds one of three skill delegates to a button and hides the button
 * once that delegate reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the tile grid and answers board queries such as counts, hints, clear state and nearest
/// tile; most queries scan all 100 tiles, hidden ones included.
/// </summary>
public class BackBoardManager : MonoBehaviour
{
    /// <summary>
    /// Number of columns in use for the current round; the map loaders set it, and LoadData hides
    /// every tile whose column index is at or past it.
    /// </summary>
    public int width;
    /// <summary>
    /// Number of rows in use; LoadData hides every tile whose row index is at or past it.
    /// </summary>
    public int height;

    public GetGameState getState;

    /// <summary>
    /// Base search radius for FindNearTarget, scaled there by the UI pixel size and BoardSize.
    /// </summary>
    public float shortestDist = 0.0004f;

    public SetMissionCharacter setMissionCharater;

    /// <summary>
    /// Number of rounds in the selected stage, set by OnMapDataLoad from the length of its round
    /// list.
    /// </summary>
    private int roundCount;
    public int RoundCount { get { return roundCount; } }

    /// <summary>
    /// NGUI grid on this object, fetched in Awake; the map loaders change its column count and cell
    /// size for each map.
    /// </summary>
    private UIGrid grid;

    /// <summary>
    /// Index into the selected stage's list of round ids; OnMapDataLoad reads it, so it must be set
    /// before each load.
    /// </summary>
    private int stageNum;

    /// <summary>
    /// Indexed [row, column]; created once by CreateBackBoard with MAX_SIZE in both directions.
    /// </summary>
    public GenerateBackBoard[,] backBoard;

    private readonly int MAX_SIZE = 10;
    private float boardSize;

    /// <summary>
    /// Each entry is a rows-by-columns snapshot of cell values pushed by SaveReturnMap;
    /// LoadReturnMap pops the newest.
    /// </summary>
    Stack<int[,]> propertyStack = new Stack<int[,]>();   //undo 기능 스택.

    List<GenerateBackBoard> myList = new List<GenerateBackBoard>();

    /// <summary>
    /// Pixel width shared by all cells of a row; SetBackBoardSize divides it by the cell count of
    /// the longer side.
    /// </summary>
    readonly int MAX_WIDTH_SIZE = 390;  // 백보드의 최대 사이즈.

    readonly int ORGINAL_SIZE = 6;  //the original tile size, 6X6

    readonly int ORIGINAL_BOARD_SIZE = 16;

    /// <summary>
    /// Filled by HintCount with every tile whose isCorrect flag is set, and read by ShowBoardHint,
    /// ShowGuide and GetHintArray.
    /// </summary>
    private List<GenerateBackBoard> hintBackBoardList = new List<GenerateBackBoard>();  //hint기능 발동시 타겟인 리스트

    /// <summary>
    /// Filled by HintCount2 with tiles whose hintNum is above zero, sorted ascending, and stepped
    /// through one at a time by ShowBoardHint2.
    /// </summary>
    private List<GenerateBackBoard> hintList = new List<GenerateBackBoard>();  //hint기능 발동시 타겟인 리스트

    /// <summary>
    /// Map data of the round last loaded; SaveReturnMap sizes its snapshot from it.
    /// </summary>
    private MapData data;


    public void Awake()
    {
        grid = GetComponent<UIGrid>();
    }

    /// <summary>
    /// Switches the clear effect for every tile in the given list, whatever its type.
    /// </summary>
    public void EnableClearEffect(bool isEnable,List<GenerateBackBoard> board)
    {
        foreach(GenerateBackBoard tmp in board){
            tmp.EnableClearEffect(isEnable);
        }
    }
    //타겟 이펙트 활성화
    public void EnableTargetEffect(bool isEnable , List<GenerateBackBoard> board)
    {
        // Enemy tiles get the target effect and mine tiles the clear effect; tiles of any other
        // type are left as they are.
        foreach (GenerateBackBoard tmp in board)
        {
            switch (tmp.CurrType)
            {
                case PROPERTY_TYPE.ENEMY:   // 적이 있는 경우 활성화
                    tmp.EnableTargetEffect(isEnable);
                    break;
                case PROPERTY_TYPE.MINE:    // 어딘가에 숨은 경우 이펙트 활성화
                    tmp.EnableClearEffect(isEnable);
                    break;
            }
        }
    }

    /// <summary>
    /// isReset false continues the current stage at the given round and empties the undo stack and
    /// myList; isReset true restarts at round 0 and leaves the undo stack as it is.
    /// </summary>
    public void ResetBackBoard(OnClickBackBoardDelegate clickEvet, bool isReset = true, int round = 0)
    {
        if (!isReset)   //연속 진행 모드시 넘어가는 함수.
        {
            stageNum = round;
            ClearReturnStack();
        }
        else//새진행.
        {
            stageNum = 0;
        }

        int[,] mapData = OnMapDataLoad();

        if (mapData == null) return;

        LoadData(mapData, clickEvet);

        // Enabling the grid and forcing Reposition lays the active tiles out again, since the
        // loader has just changed the grid's column count and cell size.
        grid.enabled = true;
        grid.repositionNow = true;
        grid.Reposition();
    }

    /// <summary>
    /// Stops at the first tile holding an enemy; the round counts as cleared only when the scan
    /// finds none.
    /// </summary>
    public bool GameClear()
    {
        bool isCorrect = true;

        foreach (GenerateBackBoard back in backBoard)
        {
            if (back.CurrType == PROPERTY_TYPE.ENEMY)
            {
                isCorrect = false;
                break;
            }
        }

        return isCorrect;
    }

    //맵정보 불러오기.
    public void LoadMapData(OnClickBackBoardDelegate clickEvet)
    {
        // Always starts at the first round of the selected stage and, unlike ResetBackBoard with
        // isReset false, leaves the undo stack untouched.
        stageNum = 0;

        LoadData(OnMapDataLoad(), clickEvet);

        grid.enabled = true;
        grid.repositionNow = true;
        grid.Reposition();
    }

    /// <summary>
    /// Loads a single round by its id in the round dictionary rather than through the selected
    /// chapter and stage.
    /// </summary>
    public void LoadTutorialMapData(int stageNum,OnClickBackBoardDelegate clickEvent)
    {
        LoadData(OnTutorialMapDataLoad(stageNum), clickEvent);

        grid.enabled = true;
        grid.repositionNow = true;
        grid.Reposition();
    }

    /// <summary>
    /// The parameters shadow the width and height fields and act as column and row, so the lookup
    /// is backBoard[row, column].
    /// </summary>
    public bool CheckCurrect(int width,int height)
    {
        return backBoard[height, width].isCorrect;
    }

    //undo 기능 사용을 위한 저장
    public void SaveReturnMap()
    {
        // The snapshot is sized to the current map, matching the array shape the loaders produce,
        // so LoadData can replay it directly.
        int[,] currMapData = new int[data.height, data.width];

        foreach(GenerateBackBoard tmp in backBoard)
        {
            // Hidden tiles lie outside the current map and would index past the snapshot, so only
            // active ones are copied.
            if (tmp.gameObject.activeSelf)
            {            
                // Tiles carry their own row and column, set in CreateBackBoard, so the snapshot
                // keeps the layout whatever the enumeration order.
                currMapData[tmp.Height, tmp.Width] = (int)tmp.CurrData;    
            }
        }

        propertyStack.Push(currMapData);
    }

    /// <summary>
    /// Callers can check this before LoadReturnMap, since Stack.Pop throws
    /// InvalidOperationException on an empty stack.
    /// </summary>
    public int StackCount()
    {
        return propertyStack.Count;
    }

    public void ClearReturnStack()
    {
        propertyStack.Clear();
        myList.Clear();
    }

    //undo 기능 스택 뽑아내기.
    public void LoadReturnMap(OnClickBackBoardDelegate clickEvet)
    {
        // Replays the newest snapshot through LoadData with isReset false, so each tile's
        // ResetBackBoard receives false instead of the default true.
        LoadData(propertyStack.Pop(), clickEvet, false);
    }

    //BackBoard 정보 갱신.
    public void LoadData(int[,] tempMapData, OnClickBackBoardDelegate clickEvet, bool isReset = true)
    {
        // isOnceX marks a row inside the map and isOnceY a column inside it; all 100 tiles are
        // visited so tiles left over from a larger previous map get hidden.
        bool isOnceX = true;
        bool isOnceY = true;

        for (int i = 0; i < MAX_SIZE; i++)
        {
            // Example for a map 4 wide and 3 high: rows 0 to 2 and columns 0 to 3 are shown, and
            // the other 88 tiles are cleared and hidden.
            if (i >= height)
                isOnceX = false;
            else
                isOnceX = true;

            for (int j = 0; j < MAX_SIZE; j++)
            {
                if (j >= width)
                    isOnceY = false;
                else
                    isOnceY = true;

                if (isOnceX.Equals(false))
                {
                    backBoard[i, j].SetCharacter(PROPERTY_TYPE.NONE);
                    backBoard[i, j].gameObject.SetActive(false);
                }
                else if (isOnceY.Equals(false))
                {
                    backBoard[i, j].SetCharacter(PROPERTY_TYPE.NONE);
                    backBoard[i, j].gameObject.SetActive(false);
                }
                else
                {
                    // tempMapData is read only here, where i is below height and j below width, so
                    // an array sized rows by columns is enough.
                    backBoard[i, j].gameObject.SetActive(true);
                    backBoard[i, j].ResetBackBoard((MAP_DATA)tempMapData[i, j], clickEvet, isReset);
                }
            }
        }
    }

    //backBoard 사이즈 조정.
    void SetBackBoardSize(int maxCount)
    {
        // Scale relative to a 6 by 6 board: a 6-wide map gives 1, an 8-wide map 0.75 and a 4-wide
        // map 1.5.
        boardSize = (float)ORGINAL_SIZE / maxCount;

        foreach (GenerateBackBoard tmp in backBoard)
        {
            tmp.OnTileReSize(boardSize);
        }

        // TargetEffectManager gets the same scale so its effects match the tile size.
        Singleton<TargetEffectManager>.Instance.SetScale(boardSize);

        // Cells are rounded up to whole units. Example: 390 / 7 = 55.71 gives 56.
        grid.cellWidth = grid.cellHeight = Mathf.Ceil((float)MAX_WIDTH_SIZE / maxCount);
    }

    //BackBoard 생성.
    public void CreateBackBoard(OnClickBackBoardDelegate clickEvet)
    {
        // Allocates the full MAX_SIZE by MAX_SIZE pool once; later loads only show, hide and
        // refill these tiles.
        backBoard = new GenerateBackBoard[MAX_SIZE, MAX_SIZE];

        GameObject backBoardPrefab = Resources.Load("BackBoard/BackBoardPrefab") as GameObject;

        int[,] tempMapData = new int[MAX_SIZE, MAX_SIZE];

        for (int height = 0; height < MAX_SIZE; height++)
        {
            for (int width = 0; width < MAX_SIZE; width++)
            {

                GameObject board = Instantiate(backBoardPrefab) as GameObject;
                board.transform.parent = grid.transform;
                board.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                board.transform.localPosition = Vector3.zero;
                board.transform.localRotation = Quaternion.identity;
                // Names carry row then column, for example board_2_5 for row 2, column 5.
                board.name = string.Format("board_{0}_{1}", height, width);

                GenerateBackBoard generateBackBoard = board.GetComponent<GenerateBackBoard>();
                // The parity of row plus column alternates the background type like a
                // checkerboard: (0,0) gives 0, (0,1) gives 1, (1,1) gives 0.
                int value = height + width;
                // tempMapData is freshly allocated, so every tile starts from cell value 0.
                generateBackBoard.InitBackBoard((BACK_BOARD_TYPE)(value % 2),(MAP_DATA)tempMapData[height, width], clickEvet,height);
                // Each tile calls SaveReturnMap through this delegate, which is how undo snapshots
                // reach propertyStack.
                generateBackBoard.returnSaveDelegate = SaveReturnMap;

                generateBackBoard.Width = width;
                generateBackBoard.Height = height;

                backBoard[height, width] = generateBackBoard;

                backBoard[height, width].getState = this.getState;
            }
        }

        grid.enabled = true;
        grid.repositionNow = true;
        grid.Reposition();
    }

    public MapData GetMapdata { get { return data; } }

    public float BoardSize { get { return boardSize; } }

    #region 맵 데이터 읽어들이기.
    /// <summary>
    /// Reads round stageNum straight from roundDic, sets the board scale from the longer side, and
    /// turns the flat row-major tile list into a [row, column] array.
    /// </summary>
    public int[,] OnTutorialMapDataLoad(int stageNum)
    {
        data = Singleton<JsonDataManager>.Instance.roundDic[stageNum];

        int[] tempMapData = data.mapTile.ToArray();

        int xDir = data.width;
        int yDir = data.height;


        // Scaling by the longer side keeps a non-square map inside the board; a 5 by 8 map is
        // scaled as 8.
        SetBackBoardSize(xDir > yDir ? xDir : yDir);

        grid.maxPerLine = xDir;

        // width has to be assigned before the loop below, which divides by the field rather than
        // by xDir.
        width = xDir;
        height = yDir;

        int[,] map = new int[yDir, xDir];

        // Flat index i maps to row i / width and column i % width; with width 4, i = 9 gives row
        // 2, column 1, and indices below the width give row 0, column i.
        for (int i = 0; i < tempMapData.Length; i++)
        {
            int w = i;
            int h = 0;

            if (i >= xDir)
            {
                h = Mathf.FloorToInt(i / width);
                w = i % width;
            }

            map[h, w] = tempMapData[i];
        }

        return map;
    }

    /// <summary>
    /// Makes 200 random swaps in place; Random.Range with int arguments excludes the upper bound,
    /// so both indices stay inside the array, and swapping an index with itself changes nothing.
    /// </summary>
    void shuffleArray(ref int[] array)
    {

        int random1 ;
        int random2 ;
        int temp;

        for (int i = 0; i < 200; ++i)
        {
            random1 = Random.Range(0, array.Length);
            random2 = Random.Range(0, array.Length);

            temp = array[random1]; 
            array[random1] = array[random2];
            array[random2] = temp;
        }
    }


    /// <summary>
    /// Shuffles the selected stage's round array as stored in JsonDataManager, so later calls to
    /// OnMapDataLoad and GetChangeCount see the new order.
    /// </summary>
    public void shuffleMapData() {

        // selectStage % 20 picks the entry within the chapter, so stage 23 and stage 3 use the
        // same entry.
        shuffleArray(ref Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter[Singleton<GlobalManager>.Instance.selectStage % 20].stage);

    }

    //맵 정보 불러오기.
    public int[,] OnMapDataLoad()
    {
        roundCount = Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter[Singleton<GlobalManager>.Instance.selectStage % 20].stage.Length;
        
        int[] stageNumbers = Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter[Singleton<GlobalManager>.Instance.selectStage % 20].stage;

        // stageNum selects which round of the stage is shown; it must be below roundCount or the
        // array lookup throws.
        data = Singleton<JsonDataManager>.Instance.roundDic[stageNumbers[stageNum]];

        int[] tempMapData = data.mapTile.ToArray();
        int xDir = data.width;
        int yDir = data.height;


        SetBackBoardSize(xDir > yDir ? xDir : yDir);

        grid.maxPerLine = xDir;

        width = xDir;
        height = yDir;

        int[,] map = new int[yDir, xDir];
        
        for (int i = 0; i < tempMapData.Length; i++)
        {
            int w = i;
            int h = 0;

            if (i >= xDir)
            {
                h = Mathf.FloorToInt(i / width);
                w = i % width;
            }

            map[h, w] = tempMapData[i];
        }

        return map;
    }
    #endregion

    //타겟 sprite 설정.
    public void SetEnemySpriteName()
    {
        // The last three names cannot be drawn while isDummy is false, so the enemy sprite is
        // always enemy_2 or enemy_3.
        List<string> nameList = new List<string>() { "enemy_2", "enemy_3", "enemy_6","enemy_7","enemy_8"};
        string objectName = GetEnemySpriteName(false, ref nameList);
        string dummyName = "dummy";

        if (setMissionCharater != null)
            setMissionCharater(objectName);

        foreach (GenerateBackBoard tmp in backBoard)
        {
            // Every tile, hidden or not, gets the same enemy and dummy sprite names.
            tmp.EnemySpriteName = objectName;
            tmp.DummySpriteName = dummyName;
        }

        Singleton<TargetInfo>.Instance.SetTargetSprite(objectName);
        Singleton<TargetEffectManager>.Instance.SetSprite(objectName);


        nameList.Clear();
    }

    //타겟 및 더미 sprite 반환.
    string GetEnemySpriteName(bool isDummy, ref List<string> list)
    {
        string currSpriteName = string.Empty;

        // isDummy true draws from the last three entries and false from the rest; with five names,
        // false gives index 0 or 1 and true gives 2, 3 or 4.
        int start = isDummy ? list.Count - 3 : 0;
        int end = isDummy ? list.Count : list.Count - 3;
        int ramdom = Random.Range(start, end);

        currSpriteName = list[ramdom];
        // Removing the drawn name means a second call on the same list cannot return it again.
        list.Remove(currSpriteName);

        return currSpriteName;
    }

    //백보드 초기화. 다음 스테이지에서 일어남.
    public void ResetBackBoard()
    {
        // Restarts at round 0 and resets each tile with true, without reloading any map data.
        stageNum = 0;

        foreach (GenerateBackBoard tmp in backBoard)
        {
            tmp.ResetBackBoard(true);
        }
    }

    //백보드의 정보를 리스트로 만듬.
    public void GetBoardList(PROPERTY_TYPE type,ref List<GenerateBackBoard> boardList)
    {
        // The caller's list is cleared first, so it ends up holding exactly the tiles of the given
        // type, in row-major order.
        boardList.Clear();
        foreach(GenerateBackBoard tmp in backBoard)
        {
            if (tmp.CurrType == type)
            {
                boardList.Add(tmp);
            }
        }
    }

    public int GetBoardCount(PROPERTY_TYPE type)
    {
        int count = 0;
        foreach(GenerateBackBoard tmp in backBoard)
        {
            if (tmp.CurrType == type)
            {
                count++;
            }
        }
        return count;
    }

    //힌트 대상이 없는지 반환.
    public bool HintCount()
    {
        // Returns true when no tile is marked correct, that is when there is nothing to hint, and
        // refreshes hintBackBoardList on the way for ShowBoardHint and ShowGuide.
        hintBackBoardList.Clear();
        foreach(GenerateBackBoard tmp in backBoard)
        {
            if (tmp.isCorrect)
            {
                hintBackBoardList.Add(tmp);
            }
        }

        return hintBackBoardList.Count <= 0;
    }

    public int HintCount2()
    {
        hintList.Clear();
        foreach (GenerateBackBoard tmp in backBoard)
        {
            if(tmp.hintNum > 0)
            { 
                hintList.Add(tmp);
            }
        }

        // Ascending by hintNum, so hintList[0] holds the smallest number; List.Sort is not stable,
        // so tiles with equal hintNum have no fixed order.
        hintList.Sort(delegate ( GenerateBackBoard A, GenerateBackBoard B) { if (A.hintNum > B.hintNum) return 1; else if (A.hintNum < B.hintNum) return -1; return 0; });

        return hintList.Count;
    }

    public GenerateBackBoard[] GetHintArray()
    {
        // Copies the list left by the last HintCount call, so it stays empty until HintCount has
        // run.
        return hintBackBoardList.ToArray();
    }


    //힌트 보여줌.
    public void ShowBoardHint()
    {
        // Uses the list as the last HintCount call left it, so HintCount must run first for it to
        // be current.
        foreach(GenerateBackBoard tmp in hintBackBoardList)
        {
            tmp.OnBackBoardHint();
        }
    }

    public void ShowBoardHint2(int num)
    {
        // Out-of-range numbers are ignored, so stepping past the last hint does nothing.
        if (num >= hintList.Count) return;
        if (num < 0) return;

        // Only the directly previous hint is switched off, so raising num by one per call keeps
        // one hint lit; num 2 turns off hintList[1] and lights hintList[2].
        if (num > 0)
        {
            hintList[num - 1].OffBackBoardHint();
        }

        hintList[num].OnBackBoardHint();

    }

    //힌트 대상에 가이드 표시.
    public void ShowGuide()
    {
        // HintCount refreshes hintBackBoardList here too, so the guide follows the current correct
        // tiles.
        if (!HintCount())// 힌트 대상이 있을 때.
        {
            foreach (GenerateBackBoard tmp in hintBackBoardList)
            {
                tmp.OnBackBoardGuide();
            }
        }
    }

    public void GetMyList(ref List<GenerateBackBoard> boardList)
    {
        // Copies myList into the caller's list after clearing it, so the caller can change its
        // copy without touching myList.
        boardList.Clear();
        foreach(GenerateBackBoard tmp in myList)
        {
            boardList.Add(tmp);
        }
    }

    public GenerateBackBoard FindNearTarget(Vector3 vec,float pixelSize)
    {
        GenerateBackBoard retTarget = null;

        // Starting radius; for example shortestDist 0.0004, pixelSize 1 and BoardSize 0.75 give
        // 0.0003.
        float calculateNum = shortestDist * pixelSize * BoardSize; 

        foreach (GenerateBackBoard tmp in backBoard)
        {
            if (!tmp.gameObject.activeSelf) continue;

            Vector3 worldVec = Camera.main.ScreenToWorldPoint(tmp.transform.position);

            float dist = Vector3.Distance(worldVec, vec);

            // Each hit shrinks the radius to that distance, so the loop ends with the closest
            // active tile inside the starting radius, or null if none was that close.
            if (Mathf.Abs(dist) < calculateNum)
            {
                calculateNum = Mathf.Abs(dist);
                retTarget = tmp;
            }
        }

        return retTarget;
    }

    //빈 공간의 숫자를 반환.
    public int GetEmptyCellCount()
    {
        // Counts tiles of type NONE across all 100, hidden ones included in the scan.
        int count = 0;
        foreach(GenerateBackBoard tmp in backBoard)
        {
            if (tmp.CurrType == PROPERTY_TYPE.NONE)
                count++;
        }
        return count;
    }

    //타켓 개수.
    public int GetChangeCount()
    {
        int changeCount = 0;

        // Sums the targets of every round in the selected stage, then reports the total to
        // TargetInfo.
        int[] stageNumbers = Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter[Singleton<GlobalManager>.Instance.selectStage % 20].stage;

        for(int i = 0; i < stageNumbers.Length; i++)
        {
            MapDataRead(stageNumbers[i], ref changeCount);
        }
        Singleton<TargetInfo>.Instance.SetCount(changeCount);
        return changeCount;
    }

    public int GetChangeCount(int num)
    {
        int changeCount = 0;

        int[] stageNumbers = Singleton<JsonDataManager>.Instance.chapterDic[Singleton<GlobalManager>.Instance.selectChapter].chapter[Singleton<GlobalManager>.Instance.selectStage % 20].stage;

        // Counts only round num of the selected stage; num indexes the stage's round list, not
        // roundDic.
        MapDataRead(stageNumbers[num], ref changeCount);

        Singleton<TargetInfo>.Instance.SetCount(changeCount);
        return changeCount;
    }

    public int GetTutorialChnageCount(int stageNum)
    {
        int changeCount = 0;

        // Tutorial rounds are looked up by id directly, and TargetInfo is not updated.
        MapDataRead(stageNum, ref changeCount);

        return changeCount;
    }

    // 타켓 개수 카운트 해줌..
    public void MapDataRead(int stageNum, ref int changeCount)
    {
        // Adds to changeCount instead of resetting it, so repeated calls build up a total.
        MapData roundData = Singleton<JsonDataManager>.Instance.roundDic[stageNum];

        foreach ( MAP_DATA d in roundData.mapTile)
        {
            int temp = (int) d;
            // Only the last two decimal digits are compared, so a value of 1234 is checked as 34.
            temp %= 100;

            if (temp == (int)MAP_DATA.ENEMY || temp == (int)MAP_DATA.TARGET_TRASH)
            {
                ++ changeCount;
            }
        }
    }

    //백보드 크기에 따른 기본 점수.
    public int GetDefaultScore()
    {
        // Integer division by 16 truncates: a 6 by 6 map gives 36 / 16 = 2, so 400, a 4 by 4 map
        // gives 200, and a 3 by 3 map gives 0.
        return 200 * ((width * height)/ ORIGINAL_BOARD_SIZE);
    }

    //좌표를 이용해 백보드를 알아냄.
    public GenerateBackBoard GetBoard(int w, int h)
    {
        // Takes column first and row second, the reverse of the array order.
        return backBoard[h, w];
    }

    public void ClearStartTarget()
    {
        foreach (GenerateBackBoard tmp in backBoard)
        {
            tmp.SetStartTarget(false);
            tmp.ResetMineBackBoard();
        }
    }

    public int FindGuideObject()
    {
        int retType = -1;

        foreach (GenerateBackBoard tmp in backBoard)
        {
            // Only cell values strictly between ENEMY and DUMMY in enum order are considered.
            if (tmp.CurrData > MAP_DATA.ENEMY && tmp.CurrData < MAP_DATA.DUMMY)
            {
               retType = SortGuideObject(tmp.CurrData);

                // Otherwise the scan goes on, so the result is the code of the last matching tile
                // in row-major order, or -1 when none match.
                if (retType == 1) return retType; //바위가 있으면 바로 리턴.
            }
        }

        return retType;
    }

    public int SortGuideObject(MAP_DATA data)
    {
        int retType;
        // The lookup goes through the MAP_DATA member name from ToString, not its number.
        switch (CommonUtil.EnumParse<GUIDECHAT_OBJECTTYPE>(data.ToString()))
        {
            case GUIDECHAT_OBJECTTYPE.ROCK:
                retType = 1;
                break;
            case GUIDECHAT_OBJECTTYPE.TARGET_TRASH:
            case GUIDECHAT_OBJECTTYPE.MINE_TRASH:
                retType = 2;
                break;
            case GUIDECHAT_OBJECTTYPE.CRAW:
                retType = 3;
                break;
            case GUIDECHAT_OBJECTTYPE.MOUSE:
                retType = 4;
                break;
            case GUIDECHAT_OBJECTTYPE.TRASH:
                retType = 5;
                break;
            case GUIDECHAT_OBJECTTYPE.STONE:
                retType = 6;
                break;
            case GUIDECHAT_OBJECTTYPE.TREE:
                retType = 7;
                break;
            case GUIDECHAT_OBJECTTYPE.STUMP:
                retType = 8;
                break;
            case GUIDECHAT_OBJECTTYPE.DUMMY:
                retType = 9;
                break;
            default:
                retType = -1;
                break;
        }
        return retType;
    }
}
/// <summary>
/// Shows one skill button whose icon and click action follow the item kind, and hides it after a
/// successful use.
/// </summary>
public class CharacterSkill : MonoBehaviour {

    public UISprite thumpSprite;
    public SkillButtonDelegate timeAddDelegate;
    public SkillButtonDelegate returnBoardDelegate;
    public SkillButtonDelegate hintDelegate;
    public SkillButtonDelegate buttonAction;
    public UIEventListener eventListener;

    private void Awake()
    {
        eventListener = GetComponent<UIEventListener>();

        eventListener.onClick = OnClickSkill;
    }

    public void EnableCharacterSkill(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Any ITEM_KIND not listed leaves the button, icon and action as they were.
    /// </summary>
    public void SetCharacterSkillButton(ITEM_KIND kind)
    {
        switch (kind)
        {
            case ITEM_KIND.NONE:
                EnableCharacterSkill(false);
                buttonAction = null;
                break;
            case ITEM_KIND.ADD_BOARD_COUNT:
                EnableCharacterSkill(true);
                thumpSprite.spriteName = "item_return";
                buttonAction = returnBoardDelegate;
                break;
            case ITEM_KIND.ADD_TIME:
                EnableCharacterSkill(true);
                thumpSprite.spriteName = "item_time_add";
                buttonAction = timeAddDelegate;
                break;
            case ITEM_KIND.HINT_ITEM:
                EnableCharacterSkill(true);
                thumpSprite.spriteName = "item_hint";
                buttonAction = hintDelegate;
                break;
        }
    }

    void OnClickSkill(GameObject go)
    {
        if (buttonAction != null)
        {
          // The button hides only when the chosen delegate returns true, so a failed use keeps it
          // available.
          if(buttonAction())
                EnableCharacterSkill(false);
        }
    }

}
/// <summary>
/// Draggable character cursor built on NGUI's UIDragDropItem: dragging makes a clone that carries
/// the character, previews the tile underneath and places the character there on release.
/// </summary>
public class DragBoard : UIDragDropItem {

    public CharacterGenerate character;

    [HideInInspector]
    public TweenPosition tweenPosition;

    [HideInInspector]
    public TweenScale tweenScale;


    /// <summary>
    /// Delegate asked for the tile nearest a world position; copied from the original onto each
    /// clone.
    /// </summary>
    public NearBlock blockInspector;

    /// <summary>
    /// Game state query; while it reports EFFECT or WAIT_START, presses, drags and drag starts are
    /// ignored.
    /// </summary>
    public GetState getState;

    [HideInInspector]
    public UIPanel panel;

    private BoxCollider collinder;
    bool isTutorial;
    public ActionDelegate pressDelegate;
    public ActionDelegate releaseDelegate;

    private int currKind;
    private Vector3 prevVec;

    readonly int ORGINAL_SIZE = 6;//the original tile size, 6X6
    /// <summary>
    /// Tile that last received the guide line; OnDrag clears it before checking the next position.
    /// </summary>
    GenerateBackBoard prevBack;

    int prevDepth;

    /// <summary>
    /// Tile currently under the dragged sprite, updated by SpriteLocationContain; null when none is
    /// near.
    /// </summary>
    GenerateBackBoard currBlockMap;


    protected override void Awake()
    {
        base.Awake();
        collinder = GetComponent<BoxCollider>();

        tweenScale = GetComponent<TweenScale>();
        tweenPosition = GetComponentInChildren<TweenPosition>();

        panel = GetComponent<UIPanel>();
    }

    public void SetCollinderEnable(bool isEnable)
    {
        collinder.enabled = isEnable;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void SetCharacter(int kind)
    {
        currKind = kind;
        character.SetCharacter(kind);
    }

    public void SetCursorSize(int maxCount)
    {
        // Same 6-based scale as the board but capped at 1, so cursors never grow past their base
        // size: 8 columns give 0.75 and a 0.525 target scale, while 4 columns cap at 0.7.
        float size = (float)ORGINAL_SIZE / maxCount;

        if (size > 1) size = 1;

        tweenScale.to = new Vector3(0.7f, 0.7f) *size;
    }

    protected override void OnClone(GameObject original)
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.DRAG_ON);

        DragBoard originalBoard = original.GetComponent<DragBoard>();

        if (originalBoard.getState != null)
        {

            // A drag starting during an effect or before the start leaves the clone unset and
            // skips base.OnClone.
            if (originalBoard.getState() == GAME_STATE.EFFECT|| originalBoard.getState()== GAME_STATE.WAIT_START) return;
        }

        if (originalBoard != null)
        {
            blockInspector = originalBoard.blockInspector;
            getState = originalBoard.getState;

            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();

            SetCharacter(originalBoard.currKind);

            // The touch position in this object's local space becomes the tween target, so the
            // character slides from its start to under the finger.
            Vector3 tweenTo = GetTouchPos();
            TweenPosition tween = GetComponentInChildren<TweenPosition>();

            GameObject finger = transform.Find("Finger") != null ? transform.Find("Finger").gameObject : null;
            if (finger != null)
            {
                finger.SetActive(false);
            }

            isTutorial = originalBoard.IsTutorial;
            // One depth above the original draws the clone on top of it.
            panel.depth = originalBoard.panel.depth + 1;

            tween.to = tweenTo;
            tween.enabled = true;

            tween.ResetToBeginning();
            tween.PlayForward();
            base.OnClone(original);
        }
    }


    protected Vector3 GetTouchPos()
    {
        return transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    protected override void OnApplicationFocus(bool focus)
    {
        base.OnApplicationFocus(focus);
    }

    protected override void OnPress(bool isPressed)
    {
        // Presses during effects, before the start or on the result screen are ignored entirely,
        // base.OnPress included.
        if (getState != null && (getState.Invoke().Equals(GAME_STATE.EFFECT)
            || getState() == GAME_STATE.WAIT_START || getState() == GAME_STATE.RESULT))
            return;

        if (isPressed)
        {
            prevVec = transform.localPosition;

            if (pressDelegate != null)
                pressDelegate();
        }
        else   
        {
            // Restores the position saved on press, so the pressed object returns to its origin on
            // every release.
            transform.localPosition = prevVec;

            if (currBlockMap != null)
            {
                // Placement proceeds only on an empty or guide-line tile that is visible, and in
                // tutorials only on a tile marked correct; each early return here also skips
                // base.OnPress.
                if (currBlockMap.CurrType != PROPERTY_TYPE.NONE && currBlockMap.CurrType != PROPERTY_TYPE.GUIDE_LINE) return;

                if (!currBlockMap.gameObject.activeSelf) return;

                if (isTutorial)
                {
                    if (!currBlockMap.isCorrect) return;
                }

               //터치가 되는 시점에서 캐릭터를 알림.
                currBlockMap.ResetBackBoard(false);
                currBlockMap.OnBackBoardAction();
            }
        }
        base.OnPress(isPressed);
    }

    protected override void OnDrag(Vector2 delta)
    {

        if (getState != null && (getState.Invoke().Equals(GAME_STATE.EFFECT)
            || getState() == GAME_STATE.WAIT_START))
            return;

        // Clears the guide line left by the previous drag step, restoring the tutorial background
        // or the normal one.
        if(prevBack != null && prevBack.CurrType == PROPERTY_TYPE.GUIDE_LINE)
        {
            prevBack.SetCharacter(PROPERTY_TYPE.NONE);

            if (isTutorial)
                prevBack.SetBackBoard(BACK_BOARD_TYPE.TUTORIAL);
            else
                prevBack.ResetBackBoard();
        }

        base.OnDrag(delta);

        if (SpriteLocationContain())
        {
            if(currBlockMap != null)
            {
                // prevBack is set even when the tile is occupied; the next step only clears it if
                // it holds a guide line.
                prevBack = currBlockMap;
                // Only empty tiles get the preview, so an occupied tile under the cursor shows
                // nothing; in tutorials the tile must also be correct.
                if(currBlockMap.CurrType == PROPERTY_TYPE.NONE)
                {
                    if (isTutorial)
                    {
                        if (!currBlockMap.isCorrect) return;
                    }

                    currBlockMap.SetCharacter(PROPERTY_TYPE.GUIDE_LINE);
                    currBlockMap.SetBackBoard(BACK_BOARD_TYPE.GUIDE_LINE);
                }
            }
        }

    }

    public override void StartDragging()
    {
        if (getState != null && (getState.Invoke().Equals(GAME_STATE.EFFECT)
            || getState() == GAME_STATE.WAIT_START))
            return;


        base.StartDragging();
    }

    public void SetPanelDepth(int depth)
    {
        // Only one earlier depth is kept, so SetPanelDepth and ResetPanelDepth go in pairs; two
        // Sets in a row lose the first depth.
        prevDepth = panel.depth;
        panel.depth = depth;
    }

    public void ResetPanelDepth ()
    {
        panel.depth = prevDepth;
    }


    public bool IsTutorial
    {
        get
        {
            return isTutorial;
        }
        set
        {
            isTutorial = value;
        }
    }

    public bool SpriteLocationContain()
    {
        // Uses the child sprite moved by the tween, not this object, to find the tile underneath.
        Vector3 dragObjectPos = Camera.main.ScreenToWorldPoint(tweenPosition.transform.position);

        GenerateBackBoard tempBlockMap=null;

        // mRoot is the UIRoot held by the base class; its pixelSizeAdjustment is handed to the
        // delegate along with the position.
        if (blockInspector != null && mRoot != null)
            tempBlockMap = blockInspector(dragObjectPos,mRoot.pixelSizeAdjustment);

        if (tempBlockMap != null)
        {
            currBlockMap = tempBlockMap;
            return true;
        }

        // A miss clears currBlockMap, so a release away from the board places nothing.
        currBlockMap = null;
        return false;
    }
}
