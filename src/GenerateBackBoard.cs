/*
 * Drives one tile of the game board: its background sprite, the character or obstacle standing on
 * it, and the effects drawn over it. InitBackBoard wires click handling and the pelican tweens
 * once, then ResetBackBoard and LoadMapData turn a MAP_DATA value into a BACK_BOARD_TYPE, and
 * SetBackBoard applies that look, calling SetCharacter for whatever occupies the tile. Obstacle
 * tiles get a changeCount that SetChange counts down per hit, stepping mapData to the enum value
 * below until the tile turns into the player's character, an enemy, or a plain board. The fields
 * mapData, currType and changeCount are shared by all these methods, and several SetBackBoard
 * cases overwrite mapData, so the order of calls decides what the tile ends up showing.
 */
using System.Collections;
using UnityEngine;
public class GenerateBackBoard : MonoBehaviour
{
    /*===========================================================
	 *	Variable
	 *==========================================================*/
    public UISprite characterSprite; // 캐릭터 sprite
    public UISprite backBoardSprite; // backBoard sprite
    public UISprite hintBackBoardSprite; // // backBoard Hint sprite
    public GameObject hintArrow; //backBoard Hint Arrow Obejct

    public CharacterGenerate mainCharacter; // 메인 캐릭터
    
    public UISprite shadowSprite; // 캐릭터의 그림자처리
    public UIEventListener backBoardClickEvent; // backBoard의 클릭이벤트 
    /// <summary>
    /// Called by OnBackBoardAction with this tile's _width and _height and its isCorrect flag.
    /// </summary>
    public OnClickBackBoardDelegate clickDelegate; // Tile 수집을 위한 델리게이트
    /// <summary>
    /// Invoked without a null check at the start of OnBackBoardAction, so it must be assigned
    /// before that method runs.
    /// </summary>
    public OnClickDelegate returnSaveDelegate;
    /// <summary>
    /// Read by OnClickBackBoard to ignore clicks while the game is in the EFFECT state.
    /// </summary>
    public GetGameState getState; // 게임 상태 수집용 델리게이트
    private PROPERTY_TYPE currType; // 캐릭터 타입
    /// <summary>
    /// Set once in InitBackBoard; ResetBackBoard returns the tile to this look, and
    /// ResetMineBackBoard restores only the BLACK and WHITE variants of it.
    /// </summary>
    private BACK_BOARD_TYPE originBackType; // 보드의 기본 색상
    
    // 게임 효과
    public GameObject magicField; // 작아졌다 커졌다 하는 게임 코인 주변 배경 마법
    public GameObject powerGlow; // 캐릭터가 보일 때 나오는 효과
    public GameObject enemyEffect; // 캐릭터가 나올 때 들어갈 effect에 대한 어커스
    public GameObject clearEffect; // 캐릭터가 나올 때 들어갈 clear effect에 대한 어커스
    public GameObject targetEffect; // 펠리컨, 드래곤이 나올 때 들어갈 target effect에 대한 어커스
    public GameObject slamEffect; // 슬램 효과
    // 스타 이펙트 추가
    public GameObject starEffect;
    // 배경 파티클 추가
    public ParticleSystem particleCraw;
    public ParticleSystem particleTrash;
    public ParticleSystem particleRock;
    public ParticleSystem particleStump;
    
    
    private UISpriteAnimation charcaterAnimation; //캐릭터의 애니메이션에 대한 어커스

    /// <summary>
    /// Exposed through Width and Height and passed as the first two arguments to clickDelegate.
    /// </summary>
    private int _width; // 위치의 너비
    private int _height; // 위치의 높이

    private string dummySpriteName; // dummy capture 파일 네임
    private string enemySpriteName; // enemy capture 파일 네임
    
    [HideInInspector]
    public bool isCorrect; // 정답 유뮤
    [HideInInspector]
    public int hintNum; // 게임 힌트 타입
    
    
    // 펠리컨 이펙트 추가
    public GameObject AddPeliconObject;
    private TweenAlpha peliconAlpha;
    private TweenPosition peliconPos;
    
    public UISprite guideSprite;
    
    /// <summary>
    /// Hits left before an obstacle changes: SetChangeDummy sets it per obstacle, SetChange counts
    /// it down, and ResetBackBoard(true) clears it.
    /// </summary>
    private int changeCount;
    private BACK_BOARD_TYPE changeType;

    /// <summary>
    /// Current content of the tile; hint values reach it already reduced modulo 100 by LoadMapData.
    /// </summary>
    private MAP_DATA mapData;
    
    
    public  UISprite DummySprite;
    
    // 말풍선 추가
    public GameObject guideBalloon;
    public UILabel guideBalloonLabel;

    private MAP_DATA initData;
    private int initDepth;
    /// <summary>
    /// When true, ResetMineBackBoard shows the MINE_READY background instead of the plain original
    /// one; set by SetStartTarget and by SetBackBoard(MINE_READY).
    /// </summary>
    private bool isStartTarget;
    /// <summary>
    /// Handle of the running autoTimer coroutine so OffBackBoardGuide can stop it before it hides a
    /// later guide.
    /// </summary>
    private Coroutine autoTimerCrt;
  
    /// <summary>
    /// Local offset given to the enemy and dummy sprites, and restored when the character is
    /// cleared.
    /// </summary>
    private readonly Vector3 CHARACTER_POSITION = new Vector3(0, -15.0f, 0.0f);
    private readonly Vector3 ARROW_POSITION = new Vector3(0, 5.5f, 0);
    
    public MAP_DATA CurrData
    {
        get { return mapData; }
    }
    
    /// <summary>
    /// Must run before the other methods: it caches charcaterAnimation, which ResetBackBoard and
    /// SetCharacter(NONE) use, and records originBackType, which ResetBackBoard applies.
    /// </summary>
    public void InitBackBoard(BACK_BOARD_TYPE type,MAP_DATA data, OnClickBackBoardDelegate clickEvet, int depth)
    {
        // 마법구 이펙트 비활성화
        magicField.SetActive(false);
        // 파워 이펙트 비활성화
        powerGlow.SetActive(false);
        clearEffect.SetActive(false);
        targetEffect.SetActive(false);
        slamEffect.SetActive(false);
        starEffect.SetActive(false);
        backBoardClickEvent.onClick = OnClickBackBoard;
        hintBackBoardSprite.enabled = false;
        guideSprite.enabled = false;
        hintArrow.SetActive(false);
            
        charcaterAnimation = characterSprite.GetComponent<UISpriteAnimation>();
        // The depth is added to the sprite's current depth rather than assigned, so each call
        // raises it again.
        characterSprite.depth += depth;
        mainCharacter.SetDepth(depth);
        
        // Has to be set before ResetBackBoard below, because that call applies originBackType
        // through SetBackBoard.
        originBackType = type;
        ResetBackBoard(true);
        clickDelegate = clickEvet;
        LoadMapData(data);
        
        // 입력된 보드의 천사효과 전체 설정
        if (AddPeliconObject.GetComponent<TweenPosition>() != null)
        {
            peliconPos = AddPeliconObject.GetComponent<TweenPosition>();
        }

        if (AddPeliconObject.GetComponent<TweenAlpha>() != null)
        {
            peliconAlpha = AddPeliconObject.GetComponent<TweenAlpha>();
        }

        AddPeliconObject.SetActive(false);
        // When the alpha tween finishes, OffAddPeliconEffect plays it in reverse, fading the
        // pelican object back out.
        EventDelegate.Add(peliconAlpha.onFinished, OffAddPeliconEffect);

        initData = data;
        initDepth = depth;
        DummySprite.enabled = false;
        guideBalloon.SetActive(false);

        // Replaces the inspector reference with the first UILabel under the balloon; the true
        // argument includes inactive children, needed because the balloon was just deactivated.
        guideBalloonLabel = guideBalloon.GetComponentInChildren<UILabel>(true);
    }

    /// <summary>
    /// Reloads the tile for new data; with isReset false it keeps isCorrect, hintNum, changeCount
    /// and any hint or guide currently shown.
    /// </summary>
    public void ResetBackBoard(MAP_DATA data, 
        OnClickBackBoardDelegate clickEvet, bool isReset = true)
    {
        // 마법구 이펙트 비활성화
        magicField.gameObject.SetActive(false);
        // 파워 이펙트 비활성화
        powerGlow.gameObject.SetActive(false);
        
        starEffect.SetActive(false);
        slamEffect.SetActive(false);
        
        if (isReset)
        {
            hintBackBoardSprite.enabled = false;
            guideSprite.enabled = false;
            hintArrow.SetActive(false);
            OffBackBoardGuide();
        }
        
        // The old click handler is dropped while the tile resets and the new one is attached
        // afterward.
        clickDelegate = null;
        
        ResetBackBoard(isReset);
        clickDelegate = clickEvet;
        LoadMapData(data);
    }
    
    public void OnTileReSize(float size)
    {
        transform.localScale = new Vector3(size, size, size);
    }
    
    /// <summary>
    /// Maps the level value to a board type; all nine obstacle kinds share CHANGE_DUMMY, which
    /// SetChangeDummy then splits by mapData.
    /// </summary>
    private void LoadMapData(MAP_DATA data)
    {
        switch (data)
        {
            // CORRECT only raises isCorrect; mapData keeps the NONE left by the ResetBackBoard
            // that runs before every LoadMapData call here.
            case MAP_DATA.CORRECT:
                isCorrect = true;
                break;
            case MAP_DATA.ENEMY:
                mapData = data;
                SetBackBoard(BACK_BOARD_TYPE.ENEMY);
                break;
            case MAP_DATA.MINE:
                mapData = data;
                SetBackBoard(BACK_BOARD_TYPE.MINE);
                break;
            case MAP_DATA.CRAW:
            case MAP_DATA.MOUSE:
            case MAP_DATA.TRASH:
            case MAP_DATA.STONE:
            case MAP_DATA.ROCK:
            case MAP_DATA.TARGET_TRASH:
            case MAP_DATA.MINE_TRASH:
            case MAP_DATA.STUMP:
            case MAP_DATA.TREE:
                mapData = data;
                SetBackBoard(BACK_BOARD_TYPE.CHANGE_DUMMY);
                break;
            case MAP_DATA.DUMMY:
                mapData = data;
                SetBackBoard(BACK_BOARD_TYPE.DUMMY);
                break;
            // Values outside the listed cases are hints whose content sits in the last two digits:
            // for example 205 gives hintNum 205 and mapData (MAP_DATA)5, and that content decides
            // the board type.
            default:
                // 힌트 상태
                hintNum = (int) data;
                // 힌트 연산을 위해 100으로 나눈 나머지 추출
                int dataNum = hintNum % 100;
                mapData = (MAP_DATA) dataNum;
                // 힌트에서는 타겟이 드래곤의 경우 힌트만 우선 보여줌
                if (dataNum == (int)MAP_DATA.ENEMY) 
                    SetBackBoard(BACK_BOARD_TYPE.ENEMY);
                else if (dataNum == (int)MAP_DATA.DUMMY) 
                    SetBackBoard(BACK_BOARD_TYPE.DUMMY);
                else 
                    SetBackBoard(BACK_BOARD_TYPE.CHANGE_DUMMY);
              break;
            // C# matches case labels regardless of where default sits, so NONE still lands here
            // and changes nothing.
            case MAP_DATA.NONE:
                break;
        }
    }

    /// <summary>
    /// Restores only the background sprite, alpha and color, without touching the character; an
    /// origin type other than BLACK or WHITE leaves the background unchanged.
    /// </summary>
    public void ResetMineBackBoard()
    {
        if(!isStartTarget)
        {
            switch (originBackType)
            {
                case BACK_BOARD_TYPE.BLACK:
                    backBoardSprite.spriteName = "board_3";
                    backBoardSprite.alpha = 0.5f;
                    backBoardSprite.color = Color.white;
                    break;
                case BACK_BOARD_TYPE.WHITE:
                    backBoardSprite.spriteName = "board_3_1";
                    backBoardSprite.alpha = 1.0f;
                    backBoardSprite.color = Color.white;
                    break;
            }
        }
        else
        {
            SetBackBoard(BACK_BOARD_TYPE.MINE_READY);
        }
        
    }

    public void SetStartTarget(bool bStart)
    {
        isStartTarget = bStart;
    }
    
    /// <summary>
    /// Each case sets only some visuals, and anything it does not touch keeps its previous state,
    /// so the result depends on what the tile showed before.
    /// </summary>
    public void SetBackBoard(BACK_BOARD_TYPE type)
    {
        switch (type)
        {
            case BACK_BOARD_TYPE.BLACK:
                backBoardSprite.spriteName = "board_3";
                backBoardSprite.alpha = 0.5f;
                backBoardSprite.color = Color.white;
                enemyEffect.gameObject.SetActive(false);
                shadowSprite.enabled = false;
                SetCharacter(PROPERTY_TYPE.NONE);
                break;
            case BACK_BOARD_TYPE.WHITE:
                backBoardSprite.spriteName = "board_3_1";
                backBoardSprite.alpha = 1.0f;
                backBoardSprite.color = Color.white;
                enemyEffect.gameObject.SetActive(false);
                shadowSprite.enabled = false;
                SetCharacter(PROPERTY_TYPE.NONE);
                break;
            case BACK_BOARD_TYPE.MINE:
                // The MINE case first restores the background (plain original or MINE_READY) and
                // then puts the player's character on it.
                ResetMineBackBoard();
                magicField.gameObject.SetActive(false);
                powerGlow.gameObject.SetActive(false);
                enemyEffect.gameObject.SetActive(false);
                starEffect.SetActive(false);
                shadowSprite.enabled = true;
                SetCharacter(PROPERTY_TYPE.MINE);
                guideBalloon.SetActive(false);
                // Forces mapData to MINE, overwriting the obstacle value that SetChange or
                // OnBackBoardAction started from.
                mapData = MAP_DATA.MINE;
                break;
            case BACK_BOARD_TYPE.MINE_EFFECT:
                backBoardSprite.spriteName = "board_4";
                backBoardSprite.alpha = 1.0f;
                backBoardSprite.color = Color.white;
                powerGlow.gameObject.SetActive(true);
                enemyEffect.gameObject.SetActive(false);
                break;
            case BACK_BOARD_TYPE.ENEMY: // 이벤트 작성
                enemyEffect.gameObject.SetActive(true);
                SetCharacter(PROPERTY_TYPE.ENEMY);
                guideBalloon.SetActive(false);
                mapData = MAP_DATA.ENEMY;
                break;
            case BACK_BOARD_TYPE.ENEMY_EFFECT:
                backBoardSprite.alpha = 1.0f;
                backBoardSprite.color = Color.white;
                // The particle is chosen from the current mapData, so this case must run before
                // mapData is changed by SetChange or a later SetBackBoard.
                switch (mapData)
                {
                    case MAP_DATA.CRAW:
                    case MAP_DATA.MOUSE:
                        // Stop then Play restarts the burst from the beginning even if the
                        // previous one is still playing.
                        particleCraw.Stop();
                        particleCraw.Play();
                        break;
                    case MAP_DATA.STONE:
                    case MAP_DATA.ROCK:
                        particleRock.Stop();
                        particleRock.Play();
                        break;
                    case MAP_DATA.TRASH:
                    case MAP_DATA.TARGET_TRASH:
                    case MAP_DATA.MINE_TRASH:
                        particleTrash.Stop();
                        particleTrash.Play();
                        break; 
                    case MAP_DATA.STUMP:
                    case MAP_DATA.TREE:
                        particleStump.Stop();
                        particleStump.Play();
                        break;
                    case MAP_DATA.ENEMY:
                    case MAP_DATA.DUMMY:
                        // Deactivating and reactivating restarts whatever these effects start when
                        // enabled.
                        magicField.gameObject.SetActive(false);
                        magicField.gameObject.SetActive(true);
                        
                        starEffect.SetActive(false);
                        starEffect.SetActive(true);
                        break;
                }
                powerGlow.gameObject.SetActive(false);
                enemyEffect.gameObject.SetActive(false);
                break;
            case BACK_BOARD_TYPE.DUMMY: // 이벤트 작성
                backBoardSprite.color = Color.white;
                // 적과 캐릭터 코인 효과 전체 비활성화
                enemyEffect.gameObject.SetActive(false); 
                SetCharacter(PROPERTY_TYPE.DUMMY);
                guideBalloon.SetActive(false);
                mapData = MAP_DATA.DUMMY;
                break;
            case BACK_BOARD_TYPE.GUIDE_LINE:
                backBoardSprite.spriteName = "board_5";
                backBoardSprite.alpha = 1.0f;
                backBoardSprite.color = Color.red;
                enemyEffect.gameObject.SetActive(false);
                shadowSprite.enabled = false;
                magicField.gameObject.SetActive(false);
                starEffect.SetActive(false);
                powerGlow.gameObject.SetActive(false);
                enemyEffect.gameObject.SetActive(false);
                SetCharacter(PROPERTY_TYPE.GUIDE_LINE);
                break;
            case BACK_BOARD_TYPE.TUTORIAL:
                backBoardSprite.color = Color.white;
                backBoardSprite.spriteName = "board_3_1";
                backBoardSprite.alpha = 1.0f;
                enemyEffect.gameObject.SetActive(false);
                shadowSprite.enabled = false;
                magicField.gameObject.SetActive(false);
                starEffect.SetActive(false);
                powerGlow.gameObject.SetActive(false);
                enemyEffect.gameObject.SetActive(false);
                SetCharacter(PROPERTY_TYPE.NONE);
                OnBackBoardGuide();
                break;
            case BACK_BOARD_TYPE.MINE_READY:
                backBoardSprite.spriteName = "board_6";
                backBoardSprite.color = Color.white;
                backBoardSprite.alpha = 0.8f;
                magicField.gameObject.SetActive(false);
                powerGlow.gameObject.SetActive(false);
                enemyEffect.gameObject.SetActive(false);
                starEffect.SetActive(false);
                shadowSprite.enabled = true;
                // Marking the start target here means a later ResetMineBackBoard keeps showing
                // this ready background.
                isStartTarget = true;
                break;
            case BACK_BOARD_TYPE.CHANGE_DUMMY:
                backBoardSprite.color = Color.white;
                enemyEffect.gameObject.SetActive(false);
                SetChangeDummy();
                break;
        }
        
        // Every board type ends with the background at 65 by 65, whatever sprite was assigned
        // above.
        backBoardSprite.width = 65;
        backBoardSprite.height = 65;
    }
    
    /// <summary>
    /// Applies one hit to the tile: with no hits left the tile becomes the player's character;
    /// otherwise changeCount drops and either the obstacle steps down or, at zero, it resolves to
    /// its final form.
    /// </summary>
    public void SetChange()
    {
        if (changeCount == 0)
            SetBackBoard(BACK_BOARD_TYPE.MINE);
        else
        {
            changeCount--;
            if (changeCount > 0)
            {
                // Relies on enum order: ROCK starts at 2, the first hit drops it to 1, moves
                // mapData to the value just below ROCK and reruns SetChangeDummy, which sets
                // changeCount again for that value.
                mapData = mapData - 1;
                SetChangeDummy();
            }
            else
            {
                if (mapData == MAP_DATA.MINE_TRASH)
                {
                    SetBackBoard(BACK_BOARD_TYPE.MINE);
                    // On difficulty 0 the balloon for this content is hidden and recorded as seen.
                    if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
                        ClearBalloon();
                }
                else if (mapData == MAP_DATA.TARGET_TRASH)
                {
                    SetBackBoard(BACK_BOARD_TYPE.ENEMY);
                    if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
                        ClearBalloon();
                }
                else
                {
                    // Other obstacles clear to the original board while keeping isCorrect and
                    // hintNum; changeCount is already 0 here.
                    ResetBackBoard(false);
                }
            }
        }
    }

    public void EnableClearEffect(bool isEnable)
    {
        clearEffect.gameObject.SetActive(isEnable);
    }
    
    public void EnableTargetEffect(bool isEnable)
    {
        targetEffect.gameObject.SetActive(isEnable);
    }


    /// <summary>
    /// Records the occupant in currType and shows it: the main character for MINE and GUIDE_LINE,
    /// the character sprite for ENEMY and DUMMY.
    /// </summary>
    public void SetCharacter(PROPERTY_TYPE type)
    {
        currType = type;
        switch (type)
        {
            case PROPERTY_TYPE.NONE:
                mainCharacter.gameObject.SetActive(false);
                characterSprite.enabled = false;
                charcaterAnimation.enabled = false;
                shadowSprite.enabled = false;
                DummySprite.enabled = false;
                
                characterSprite.alpha = 1.0f;
                characterSprite.transform.localPosition = CHARACTER_POSITION;
                // NONE returns early, so the 70 by 70 sizing at the end applies only to the other
                // types.
                return;
            case PROPERTY_TYPE.MINE:
                characterSprite.enabled = false;
                DummySprite.enabled = false;
                mainCharacter.gameObject.SetActive(true);
                // The player's chosen character comes from GlobalManager; GUIDE_LINE shows the
                // same character at half alpha.
                mainCharacter.SetCharacter(Singleton<GlobalManager>.Instance.GetCharacterKind);
                mainCharacter.SetAlpha(1.0f);
                break;
            case PROPERTY_TYPE.ENEMY:
                mainCharacter.gameObject.SetActive(false);
                characterSprite.enabled = true;
                DummySprite.enabled = false;
                // enemySpriteName and dummySpriteName must be set through their properties before
                // these cases run.
                characterSprite.spriteName = enemySpriteName;
                characterSprite.alpha = 1.0f;
                characterSprite.transform.localPosition = CHARACTER_POSITION;
                shadowSprite.enabled = true;
                break;
            case PROPERTY_TYPE.DUMMY:
                mainCharacter.gameObject.SetActive(false);
                characterSprite.enabled = true;
                DummySprite.enabled = false;
                characterSprite.spriteName = dummySpriteName;
                characterSprite.alpha = 1.0f;
                characterSprite.transform.localPosition = CHARACTER_POSITION;
                shadowSprite.enabled = true;
                break;
            case PROPERTY_TYPE.GUIDE_LINE:
                mainCharacter.gameObject.SetActive(true);
                characterSprite.enabled = false;
                DummySprite.enabled = false;
                mainCharacter.SetCharacter(Singleton<GlobalManager>.Instance.GetCharacterKind);
                mainCharacter.SetAlpha(0.5f);
                break;
        }

        characterSprite.width = 70;
        characterSprite.height = 70;
    }

    /// <summary>
    /// Empties the tile and applies originBackType; with isReset false the correct flag, hint
    /// number and hit count survive.
    /// </summary>
    public void ResetBackBoard(bool isReset = true)
    {
        if (isReset)
        {
            isCorrect = false;
            hintNum = 0;
            changeCount = 0;
        }
        
        mapData = MAP_DATA.NONE;
        currType = PROPERTY_TYPE.NONE;
        characterSprite.enabled = false;
        charcaterAnimation.enabled = false;
        DummySprite.enabled = false;
        SetBackBoard(originBackType);
        // On difficulty 0 the guide balloon is hidden and recorded through ClearBalloon.
        if (Singleton<GlobalManager>.Instance.SelectDifficult == 0)
            ClearBalloon();
    }

    public PROPERTY_TYPE CurrType
    {
        get { return currType; }
    }
    
    public int Width
    {
        get { return _width; }
        set { _width = value; }
    }

    public int Height
    {
        get { return _height; }
        set { _height = value; }
    }

    public string EnemySpriteName
    {
        set { enemySpriteName = value; }
    }

    public string DummySpriteName
    {
        set { dummySpriteName = value; }
    }
    
    
    /*==========================================================
	 * Event Function
	 *========================================================*/
    public void OnBackBoardAction()
    {
        returnSaveDelegate();
        slamEffect.SetActive(true);
        SetBackBoard(BACK_BOARD_TYPE.MINE);
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.BOARD_CLICK);
        if (clickDelegate != null) clickDelegate(_width, _height, isCorrect);
    }
    
    // 보드 클럭 이벤트
	public void OnClickBackBoard(GameObject go)
	{
		// Clicks on a tile that already holds a character or obstacle are ignored, as are clicks
		// during the EFFECT state.
		if (currType != PROPERTY_TYPE.NONE) return;
		
        if (getState().Equals(GAME_STATE.EFFECT))
            return;
	}

    public void OnBackBoardHint()
    {
        hintBackBoardSprite.enabled = true;
        hintArrow.SetActive(true);
    }

    public void OffBackBoardHint()
    {
        hintBackBoardSprite.enabled = false;
        hintArrow.SetActive(false);
    }
    
    public void OnBackBoardGuide()
    {
        guideSprite.enabled = true;
    }

    /// <summary>
    /// Stopping the timer here keeps an earlier auto hint from hiding a guide shown later.
    /// </summary>
    public void OffBackBoardGuide()
    {
        if (autoTimerCrt != null)
        {
            StopCoroutine(autoTimerCrt);
            autoTimerCrt = null;
        }
        
        guideSprite.enabled = false;
    }
    
    /// <summary>
    /// Restarts the guide and its timer, so repeated calls never leave two timers running.
    /// </summary>
    public void OnAutoHint()
    {
        OffBackBoardGuide();
        OnBackBoardGuide();
        autoTimerCrt = StartCoroutine(autoTimer());
    }
    
    /// <summary>
    /// Counts enableHintTime down by each frame's deltaTime, waiting until the end of every frame;
    /// for example 3 seconds at 60 frames per second lasts about 180 frames.
    /// </summary>
    private IEnumerator autoTimer()
    {
        WaitForEndOfFrame nextTime = new WaitForEndOfFrame();
        float timer = Singleton<GlobalManager>.Instance.enableHintTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return nextTime;
        }
        
        OffBackBoardGuide();
    }

    public void OnAddPeliconEffect()
    {
        AddPeliconObject.SetActive(true);
        
        // Resetting right after PlayForward makes both tweens run from their start values even
        // when they have played before.
        peliconPos.PlayForward();
        peliconAlpha.PlayForward();
        
        peliconPos.ResetToBeginning();
        peliconAlpha.ResetToBeginning();
    }

    private void OffAddPeliconEffect()
    {
        peliconAlpha.PlayReverse();
    }

    // dummy의 경우 BACK_BOARD_TYPE을 분리하여 처리
    private void SetChangeDummy()
    {

        // Default height for the obstacle sprite; STONE and TREE move it to their own heights
        // below.
        DummySprite.transform.localPosition = new Vector3(0, 13.4f, 0);
        switch (mapData)
        {
            case MAP_DATA.CRAW:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_3");
                mapData = MAP_DATA.CRAW;
                break;
            case MAP_DATA.MOUSE:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_3");
                mapData = MAP_DATA.MOUSE;
                break;
            case MAP_DATA.TRASH:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_1");
                mapData = MAP_DATA.TRASH;
                break;
            case MAP_DATA.STONE:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                DummySprite.transform.localPosition = new Vector3(0, 2.5f, 0);
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_1");
                mapData = MAP_DATA.STONE;
                break;
            case MAP_DATA.ROCK:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 2;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_2");
                mapData = MAP_DATA.ROCK;
                break;
            case MAP_DATA.MINE_TRASH:
                // The two trash kinds draw on the character sprite through SetTrashSprite instead
                // of DummySprite.
                SetCharacter(PROPERTY_TYPE.DUMMY);
                changeCount = 1;
                SetTrashSprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_4");
                mapData = MAP_DATA.MINE_TRASH;
                break;
            case MAP_DATA.TARGET_TRASH:
                changeCount = 1;
                // TARGET_TRASH is shown as an enemy, so currType becomes ENEMY while its hit is
                // still pending.
                SetCharacter(PROPERTY_TYPE.ENEMY);
                SetTrashSprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_4");
                mapData = MAP_DATA.TARGET_TRASH;
                break;
            case MAP_DATA.STUMP:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_1");
                mapData = MAP_DATA.STUMP;
                break;
            case MAP_DATA.TREE:
                currType = PROPERTY_TYPE.DUMMY;
                changeCount = 1;
                SetCharacter(PROPERTY_TYPE.DUMMY);
                SetDummySprite();
                DummySprite.transform.localPosition = new Vector3(0, 11.0f, 0);
                guideBalloonLabel.text = Localization.Get("UI_INGAME_BOARD_GUIDE_BALLOON_1");
                mapData = MAP_DATA.TREE;
                break;
        }
    }

    /// <summary>
    /// True only for an enemy with no hits left; TARGET_TRASH returns false until SetChange brings
    /// its count to 0 and turns it into a plain enemy.
    /// </summary>
    public bool IsGetPeli()
    {
        bool result = false;
        
        if (currType == PROPERTY_TYPE.ENEMY && changeCount <= 0)
            result = true;

        return result;
    }
    
    private void SetDummySprite()
    {
        // The sprite name comes from the enum's integer value; a value of 7 gives "object_7".
        DummySprite.spriteName = "object_" + ((int) mapData).ToString();;
        DummySprite.enabled = true;
        // Hides the character sprite so only the obstacle is visible on the tile.
        characterSprite.enabled = false;
        DummySprite.width = 65;
        DummySprite.height = 65;
    }

    private void SetTrashSprite()
    {
        // Uses the same naming as SetDummySprite but keeps the visibility and 70 by 70 size that
        // SetCharacter set.
        characterSprite.spriteName = "object_" + ((int) mapData).ToString();
    }
    
    private void SetBallon()
    {
        // The balloon shows only for content not yet recorded in guideBalloonDic.
        if (!Singleton<GlobalManager>.Instance.guideBalloonDic.ContainsKey(mapData))
        {
            guideBalloon.SetActive(true);
        }
        
    }

    private void ClearBalloon()
    {
        guideBalloon.SetActive(false);
        // The ContainsKey check stops a duplicate Add, which would throw; the seen flag is stored
        // both in memory and in PlayerPrefs under "BalloonGuide_" plus the enum value.
        if (!Singleton<GlobalManager>.Instance.guideBalloonDic.ContainsKey(mapData))
        {
            Singleton<GlobalManager>.Instance.guideBalloonDic.Add(mapData, (int)mapData);
            PlayerPrefs.SetInt("BalloonGuide_"+(int)mapData, (int)mapData);
        }
    }

    public bool CheckCorrect()
    {
        // 클릭한 보드가 펠리컨인지 검사
        if (mapData == MAP_DATA.CORRECT)
            return true;
        
        return false;
    }
}
