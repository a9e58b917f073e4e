/*
 * Shared vocabulary for the game: int-backed enums for board cells, back-board states, items,
 * cosmetics, sounds, tutorial steps and game states, a struct pairing a transform with a target
 * object, and delegate types that components use to hand callbacks to each other. Most enums
 * number from zero in declaration order, so inserting a member shifts every later value; several
 * pin values explicitly, and any int stored or cast to these enums depends on those values staying
 * put.
 */
using UnityEngine;
using UnityEngine.UI;

public enum MAP_DATA {
	NONE,
	MINE,
	ENEMY,
	CRAW,
	MOUSE,
	TRASH,
	STONE,
	ROCK,
	TARGET_TRASH,
	MINE_TRASH,
	STUMP,
	TREE,
	/// <summary>
	/// CORRECT is pinned at 99 and DUMMY at 30, away from the sequential cell kinds NONE = 0
	/// through TREE = 11, so kinds appended after TREE stay clear of both until they reach 30.
	/// </summary>
	CORRECT = 99,
	DUMMY = 30
}

public enum DIRECTION_TYPE {
	/// <summary>
	/// NONE = -1 leaves HORIZONATAL at 0, so the four real directions take the values 0 to 3.
	/// </summary>
	NONE = -1,
	HORIZONATAL,
	VERTICAL,
	DIAGONAL_1,
	DIAGONAL_2
}

public enum PROPERTY_TYPE
{
	NONE,
	MINE,
	ENEMY,
	GUIDE_LINE,
	/// <summary>
	/// DUMMY = 30 here matches MAP_DATA.DUMMY and BACK_BOARD_TYPE.DUMMY, so that value survives a
	/// cast between these enums.
	/// </summary>
	DUMMY = 30
}

public enum BACK_BOARD_TYPE
{
	BLACK,
	WHITE,
	MINE,
	MINE_EFFECT,
	ENEMY,
	ENEMY_EFFECT,
	GUIDE_LINE,
    TUTORIAL,
	CHANGE_DUMMY,
	DUMMY  = 30,
	/// <summary>
	/// MINE_READY takes the value after DUMMY, so it is 31, not 9.
	/// </summary>
	MINE_READY
}

public enum LEVELCLEARINFO
{
	NONE,
	NORMAL,
	PERFACT,
    ALL
}

public enum BACK_TYPE
{
	NONE,
	RED_BAG,
	GREEN_BAG,
	BLUE_BAG,
	BLACK_BAG
}

public enum LOGIN_REWARD
{
    NONE,
    READY,
    ENABLE,
    RECEIVED,
    END,
}

public enum SIDE_TYPE
{
    NONE,
    RED_SNAP_BAG,
    GREEN_SNAP_BAG,
    BLUE_SNAP_BAG,
    PUPLE_SNAP_BAG
}

public enum HAT_TYPE
{
    NONE,
    NORMAL_HAT,
    YELLOW_CAP,
    STRAW_HAT,
    BLUE_RIBBON_STRAW_HAT
}

public enum BODY_TYPE
{
    NONE,
    NORMAL_TYPE
}

public enum WING_TYPE
{
    NONE,
    NORMAL_TYPE
}

public enum GLASS_TYPE
{
    NONE,
    NORMAL_GLASS,
    SUN_GLASS,
    PINK_GLASS, 
}

public enum MASK_TYPE
{
    NONE,
    NORMAL_MASK,
    WHITE_MASK,
    GAS_MASK,
    BEAR_MASK,
    MOUTH_MASK,
}

public enum SHOES_TYPE
{
    NONE, 
    NORMAL_SHOES,
    SLIPPER_SHOES,
    RED_SHOES
}

public enum ARROW_DIRECTION
{
    HORIZONATAL,
    VERTICAL
}

public enum SPEACH_POSITION
{
    TOP,
    BOTTOM
}

public enum ITEM_GUIDE_STATE
{
    NONE = -1, 
    ADD_BOARD_COUNT,
    HINT_ITEM,
    ADD_TIME,
    /// <summary>
    /// Here ADD_BOARD_COUNT is 0 and HINT_ITEM is 1, the reverse of ITEM_KIND's order, so
    /// converting between the two enums by numeric value lands on a different item.
    /// </summary>
    MAX
}

public enum UNLOCK_TYPE
{
    NONE,
    GOLD,
    PELI,
    EVENT
}

public enum ITEM_KIND
{
    NONE = -1,
    HINT_ITEM = 0,
	ADD_TIME = 1,
	ADD_BOARD_COUNT = 2,
    /// <summary>
    /// MAX equals the number of real kinds, 3, so a loop from 0 to MAX - 1 visits HINT_ITEM,
    /// ADD_TIME and ADD_BOARD_COUNT.
    /// </summary>
    MAX = 3
}

public enum TOGGLE_KIND
{
	NONE = -1,
	ITEM_KIND = 0,
	CHARACTER_KIND = 1,
	PACKAGE_KIND = 2,
}

public enum POPUP_BUTTON_TYPE
{
	CONFIRM = 0,
	TWOBUTTON,
}

public enum PRICE_KIND
{
	GOLD,
	TOTAL_PELICON,
    CASH,
    EVENT
}

public enum EVENT_ITEM_TYPE
{
	EVENT_ITEM_TYPE_NONE = -1,
	EVENT_ITEM_TYPE_HINT,
	EVENT_ITEM_TYPE_TIMER,
	EVENT_ITEM_TYPE_RETURN,
	EVENT_ITEM_TYPE_GOLD,
	EVENT_ITEM_TYPE_CHARACTER,
	/// <summary>
	/// EVENT_ITEM_TYPE_MAX comes out as 5, one past EVENT_ITEM_TYPE_CHARACTER, because NONE starts
	/// the count at -1.
	/// </summary>
	EVENT_ITEM_TYPE_MAX
}

public enum SPECIAL_GUIDECHAT
{
    CHAIN,
    STAGE1, 
    STAGE2,
    STAGE3, 
    KEY,
    OVER_MATCH,
    ITEM_HINT,
    ITEM_UNDO,
    ITEM_TIME
}

public enum GAME_STATE
{
	NONE,
	WAIT_START,
	EFFECT,
	RESULT,
	REWARD,
	STORE,
    AD
}

public enum TUTORIAL_STEP {
    STEP_1,
    STEP_2,
    STEP_3,
    STEP_4,
    STEP_5,
    STEP_6,
    STEP_7,
    STEP_8,
    STEP_9,
    STEP_10,
    STEP_11,
    STEP_12,
    STEP_13,
    STEP_14,
    STEP_15,
    STEP_16,
    STEP_17,
    STEP_18,
    STEP_19,
    STEP_20,
    STEP_21,
    STEP_22,
    STEP_23,
    STEP_24,
    /// <summary>
    /// END is 24, one past STEP_24 at 23, because the steps count from zero.
    /// </summary>
    END
}

public enum BGM_SOUND_TYPE
{
	TITLE,
	STAGE_PLAY,
	STAGE_CLEAR,
	STAGE_FAIL,
    STAGE_SELECT,
	STAGE_PLAY_CHANLLENGE,
}

public enum EFFECT_SOUND_TYPE
{
	CLEAR,
	CLEAR2,
	SUMMON,
	COMBO,
	BOARD_CLICK,
	STAR_EFFECT,
	POPUP_SOUND,
    CONFIRM,
    CANCLE,
    CLICK,
    GET_ITEM,
    REWARD_GAGE,
    REWARD_POP,
    REWARD_ITEM,
    NEW_EFFECT,
    DRAG_ON,
    CHANGE,
	EFFECT_TARGET,
	EFFECT_TARGET_END
}

public enum GUIDECHAT_OBJECTTYPE
{
    ROCK,
    TARGET_TRASH,
    MINE_TRASH,
    CRAW,
    MOUSE,
    TRASH,
    STONE,
    TREE,
    STUMP,
    DUMMY

}

public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}

/// <summary>
/// Assigning this struct makes a copy, but both fields are references, so the copy still points at
/// the same Transform and GameObject.
/// </summary>
public struct SPOT_STRUCT
{
	public Transform origiralTransform;
	public GameObject targetObj;
}

public delegate void ADCopletedDelegate();
public delegate void ADSDelegate();
public delegate void ActionDelegate();
public delegate void AfterResultEffect();
public delegate void BunttonEvent();
public delegate void ButtonDelegate();
public delegate void BuyDelegate(int characterId, GameObject go);
public delegate void DailyDegate(int id, int count, int day);
public delegate GAME_STATE GetGameState();
public delegate GAME_STATE GetState();
public delegate void IntDelegate(int i);
public delegate void LevelDelegate(DIFFICULT_LEVEL level);
public delegate GenerateBackBoard NearBlock(Vector3 vec, float pixelSize);
public delegate void NextStepDeleage();
public delegate void OnClickBackBoardDelegate(int width, int height, bool correct);
public delegate void OnClickDelegate();
public delegate void OnDragStage(Vector2 vec);
public delegate void OnPressStage(bool pressed);
public delegate void RefleshGold();
public delegate void Remoteconfig_Popup();
public delegate void SetMissionCharacter(string charaterStr);
public delegate void ShowPopup(int stage, int starCount);
public delegate bool SkillButtonDelegate();

public interface IMegacoolPreviewData
{
    MegacoolPreviewFrame GetNextFrame();
    int GetNumberOfFrames();

    void Release();
}

public enum MegacoolSharingStrategy
{
    MEDIA,
    LINK
}

public enum MegacoolOverflowStrategy
{
    LATEST,
    TIMELAPSE,
    HIGHLIGHT
}

public enum MegacoolCaptureMethod
{
    BLIT,
    SCREEN,
    RENDER
}
