/*
 * Builds one chapter's page of stage buttons. ChapterGenerate numbers up to twenty pre-placed
 * StageGenerate slots, gives each its chapter, stage number and popup callback, and hides the
 * unused slots. Each StageGenerate reads GlobalManager's clear records to decide whether it is
 * locked, which stars to light and whether a click is wired. Drag and press on a stage button are
 * passed on to the chapter's UIDragScrollView, so a swipe that starts on a button still scrolls
 * the page.
 */
using UnityEngine;

public class ChapterGenerate : MonoBehaviour
{
    public StageGenerate[] generate;

    [HideInInspector]
    public int chapterNum;

    public UIDragScrollView scrollView;
    
    public void SetStageGenerate(int startNum, int maxNum, int chapter, ShowPopup popupDelegate)
    {
        scrollView = GetComponentInChildren<UIDragScrollView>();

        chapterNum = chapter;

        // Clamping to the global stage limit shrinks the range: startNum 21, maxNum 40 and
        // maxStage 33 give gap 13, so slots 13 to 19 are hidden below.
        if(maxNum > GlobalManager.Instance.maxStage)
        {
            maxNum = GlobalManager.Instance.maxStage;
        }

        int gap = maxNum + 1 - startNum;

        for (int i = 0; i < gap; i++)
        {
            // When maxNum is exactly 20, stages are numbered from 1 by slot index; otherwise they
            // are numbered from startNum. For example, startNum 21 and maxNum 40 name the slots
            // Stage_21 to Stage_40.
            generate[i].name = string.Format("Stage_{0}", maxNum.Equals(20) ? i + 1 : startNum + i);

            generate[i].SetStage(chapter, maxNum.Equals(20) ? i + 1 : startNum + i, popupDelegate);

            generate[i].dragStage = scrollView.OnDrag;
            generate[i].pressStage = scrollView.OnPress;
        }

        // The generate array must hold at least 20 slots, and every slot from gap onward is
        // deactivated.
        for (int i = gap; i < 20; i++)
        {
            generate[i].gameObject.SetActive(false);
        }
    }
}

public class StageGenerate : MonoBehaviour
{
    public UILabel stageNumLabel;
    public UISprite lockSprite;

    public UIEventListener listener;

    public ShowPopup showPopupDelegate;

    public StarControll[] stars;

    private int _chapter;

    private int _stage;

    private int _starCount;

    public OnDragStage dragStage;
    public OnPressStage pressStage;

    public void SetStage(int chapter, int stageNum, ShowPopup popupDelegate)
    {
        _chapter = chapter;
        _stage = stageNum;
        showPopupDelegate = popupDelegate;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].EnableStar(false);
        }

        STAGECLEAR prevStage = null;

        // The first stage of each 20-stage block checks the previous chapter's record. For
        // example, stage 21 of chapter 2 asks for GetClearStage(1, 19).
        if(stageNum % 20 == 1)
        {
            if(chapter != 1)
            {
                prevStage = GlobalManager.Instance.GetClearStage(chapter - 1, stageNum - 2);
            }
            else
            {
                prevStage = GlobalManager.Instance.GetClearStage(chapter, stageNum - 2);
            }
        }
        else
        {
            prevStage = GlobalManager.Instance.GetClearStage(chapter, stageNum - 2);
        }

        STAGECLEAR currStage = GlobalManager.Instance.GetClearStage(chapter, stageNum - 1);

        listener.onDrag = OnDrag;
        listener.onPress = OnPress;

        // A stage is unlocked when it is stage 1, when the record fetched for index stageNum - 2
        // carries stageNum - 2, or when the stage has its own clear record. Only unlocked stages
        // get a click handler.
        if (stageNum.Equals(1)|| (prevStage != null && stageNum.Equals(prevStage.stageNum + 2)))
        {
            lockSprite.enabled = false;
            stageNumLabel.enabled = true;

            listener.onClick = OnClickStage;
        }
        else if(currStage == null)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }

            lockSprite.enabled = true;
            stageNumLabel.enabled = false;
        }
        else
        {
            lockSprite.enabled = false;
            stageNumLabel.enabled = true;

            listener.onClick = OnClickStage;
        }

        stageNumLabel.text = stageNum.ToString();

        if(currStage != null)
        {
            _starCount = currStage.starCount;

            for (int i = 0; i < _starCount; i++)
            {
                stars[i].EnableStar(true);
            }
        }
    }

    private void OnDrag(GameObject go, Vector2 vec)
    {
        dragStage(vec);
    }

    private void OnPress(GameObject go, bool isPress)
    {
        pressStage(isPress);
    }

    private void OnClickStage(GameObject go)
    {

		Event_Controller.Instance.StartNormalMode_Stage(_stage, _chapter, _starCount, GlobalManager.Instance.SelectDifficult);
		Event_Controller.Instance.StartNormalMode_Divide_By_Stage (_stage, _chapter, _starCount, GlobalManager.Instance.SelectDifficult);

        // selectStage is stored zero-based, so stage 5 is saved as 4.
        GlobalManager.Instance.selectStage = _stage - 1;

        showPopupDelegate(_stage, _starCount);
    }
}
