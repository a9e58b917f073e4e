/*
 * A popup that lists difficulty buttons. The first ShowPopup creates one DifficultGenerate per
 * entry in the difficulty dictionary. Each later show only changes which of them are in view, by
 * moving items into the grid (active) or back to the grid's parent (inactive) and then
 * repositioning. Infinity mode shows only ids at or above infinityLevelID and hides the level
 * toggles. Otherwise the toggles pick which difficulty level is shown. Closing plays the tween
 * backwards and runs ClosePopup when it ends. ClearList destroys the items so the next show
 * rebuilds them.
 */
using UnityEngine;
using System.Collections.Generic;

public enum DIFFICULT_LEVEL
{
    EASY,
    NORMAL
}

public class DifficultPopup : PopupBase
{
    public UIGrid grid;
    public UIEventListener eventListener;

    /// <summary>
    /// Keeps items from being created twice across shows. Only ClearList resets it.
    /// </summary>
    bool isCreateDifficult = false;

    List<DifficultGenerate> gridItem = new List<DifficultGenerate>();

    public UIToggle []levelButtons;
    public LevelDelegate setLevel;

    /// <summary>
    /// Starts as EASY, the enum's zero value, until a toggle changes it.
    /// </summary>
    DIFFICULT_LEVEL level;

    protected override void Awake()
    {
        base.Awake();

        eventListener.onClick = CloseDifficultPopup;

        for(int i = 0; i < levelButtons.Length; i++)
        {
            // Each toggle change calls OnChangeValue, which filters the grid by level.
            EventDelegate.Add(levelButtons[i].onChange, OnChangeValue);
        }
    }

    public void ShowPopup(bool isInfinity = false, ShowPopup popupDelegate = null)
    {
        base.ShowPopup();

        CreateDifficult(popupDelegate);

        int lastLevelIndex = (int)GlobalManager.Instance.LastSelectLevel;

        // LastSelectLevel is used as an array index, so toggles must be ordered like
        // DIFFICULT_LEVEL. SetInfinity runs afterwards, so its layout is the one that stays.
        levelButtons[lastLevelIndex].Set(true, true);

        SetInfinity(isInfinity);

        PopupManager.Instance.AddEscape(this);
    }

    void CreateDifficult(ShowPopup popupDelegate = null)
    {
        // Later shows keep the existing items, so their lock state reflects progress at creation
        // time.
        if (isCreateDifficult) return;

        GlobalManager.Instance.CheckLevelState();
        foreach (var diff in JsonDataManager.Instance.difficultDic)
        {
            var levelObj = Instantiate(Resources.Load("Level/LevelGen") as GameObject);
            // Items go under the grid's parent rather than the grid, so Reposition leaves them out
            // until SetInfinity moves them in.
            levelObj.transform.parent = grid.transform.parent;
            levelObj.transform.localScale = Vector3.one;
            levelObj.transform.localPosition = Vector3.zero;
            DifficultGenerate difficultObj = levelObj.GetComponent<DifficultGenerate>();
            difficultObj.SetLevel(diff.Value, popupDelegate);

            gridItem.Add(difficultObj);
        }

        isCreateDifficult = true;
    }

    void SetInfinity(bool isInfinity)
    {
        if (isInfinity)
        {
            for (int i = 0; i < gridItem.Count; i++)
            {
                if (gridItem[i].levelID >= GlobalManager.Instance.infinityLevelID)
                {
                    gridItem[i].transform.parent = grid.transform;
                    gridItem[i].transform.localScale = Vector3.one;
                    gridItem[i].transform.localPosition = Vector3.zero;
                    gridItem[i].gameObject.SetActive(true);
                }
                else
                {
                    gridItem[i].transform.parent = grid.transform.parent;
                    gridItem[i].transform.localScale = Vector3.one;
                    gridItem[i].transform.localPosition = Vector3.zero;
                    gridItem[i].gameObject.SetActive(false);
                }
            }
            // Assumes the grid's parent holds a UIScrollView with a vertical scroll bar.
            grid.transform.parent.GetComponent<UIScrollView>().verticalScrollBar.value = 0;

            EnableButton(false);
        }
        else
        {
            for (int i = 0; i < gridItem.Count; i++)
            {
                if (gridItem[i].levelID < GlobalManager.Instance.infinityLevelID)
                {
                    // Compares against the level picked by the last toggle, or EASY if none has
                    // fired yet.
                    if(gridItem[i].difficultLevel == (int)level)
                    {
                        gridItem[i].transform.parent = grid.transform;
                        gridItem[i].transform.localScale = Vector3.one;
                        gridItem[i].transform.localPosition = Vector3.zero;
                        gridItem[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        gridItem[i].transform.parent = grid.transform.parent;
                        gridItem[i].transform.localScale = Vector3.one;
                        gridItem[i].transform.localPosition = Vector3.zero;
                        gridItem[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    gridItem[i].transform.parent = grid.transform.parent;
                    gridItem[i].transform.localScale = Vector3.one;
                    gridItem[i].transform.localPosition = Vector3.zero;
                    gridItem[i].gameObject.SetActive(false);
                }
            }

            EnableButton(true);
        }
        // Reposition lays out the grid's children again after items were moved in or out.
        grid.enabled = true;
        grid.Reposition();
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (!isFoward)
        {
            if (popupTweens[0] != null)
            {
                // Closing waits for the first tween to finish before ClosePopup runs.
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
            }
        }
        else
        {
            // Clears the close callback so that reopening does not close the popup when the
            // forward tween ends.
            popupTweens[0].onFinished.Clear();
        }

        base.PlayTween(isFoward, isReset);
    }

    void CloseDifficultPopup(GameObject go)
    {
        PlayTween(false, false);
    }

    void OnChangeValue()
    {
        UIToggle toggle = UIToggle.current;

        if (toggle == null) return;

        // In a toggle group the toggle being switched off also fires, so only the one switched on
        // goes on.
        if (!toggle.value) return;

        // Parses the toggle's GameObject name, so toggles must be named exactly like the enum
        // members, such as "EASY".
        DIFFICULT_LEVEL value = CommonUtil.EnumParse<DIFFICULT_LEVEL>(toggle.name);

        level = value;

        // setLevel must be assigned before a toggle changes, or this call throws.
        setLevel(value);

        SetInfinity(false);

        grid.transform.parent.GetComponent<UIScrollView>().verticalScrollBar.value = 0;
    }

    void EnableButton(bool onoff)
    {
        for(int i = 0; i < levelButtons.Length; i++)
        {
            levelButtons[i].gameObject.SetActive(onoff);
        }
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();

        // Undoes the AddEscape made in ShowPopup.
        PopupManager.Instance.DelEscape(this);
    }

    public void ClearList()
    {
        // Unity's Destroy takes effect at the end of the frame, so the list is cleared right
        // after. Resetting the flag makes the next ShowPopup rebuild the items.
        for(int i = gridItem.Count-1; i >= 0; i--)
        {
            Destroy(gridItem[i].gameObject);
        }
        gridItem.Clear();

        isCreateDifficult = false;
    }
}
