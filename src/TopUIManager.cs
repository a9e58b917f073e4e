/*
 * Builds the play screen's top bar. Awake picks the infinity or normal layout and binds that
 * layout's time label and progress bar. DisplayTimeLabel updates them on each call and switches
 * the label into an animated red warning state near zero. In infinity mode SetRound lays out five
 * round slots in blocks of five and marks cleared and current rounds. It shows the reward box in
 * the last slot and hides the next arrow once the block reaches the round given to SetLast.
 * NextRound advances by one and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopUIManager : MonoBehaviour
{
    public GameObject normalUI;
    public GameObject infinityUI;

    UILabel timeLabel;
    UIProgressBar timeProgress;
    public UILabel normalTimeLabel;
    public UIProgressBar normalTimeProgress;
    public UILabel infTimeLabel;
    public UIProgressBar infTimeProgress;
    public List<UISprite> nextItemSprites;
    public List<UILabel> nextItemLabel;
    public ParticleSystem par;
    public UISprite nextSprite;

    UITweener[] timeTweener;
    UISprite progressSprite;
    bool isDangerous = false;
    int currRound = 1;
    readonly string itemClear = "infinity_play_round_sign_clear";
    readonly string itemCurrent = "infinity_play_round_sign_ing";
    int lastRound = -1;

    private void Awake()
    {
        if (GlobalManager.Instance.IsInfinty)
        {
            infinityUI.SetActive(true);
            normalUI.SetActive(false);
            timeLabel = infTimeLabel;
            timeProgress = infTimeProgress;
            
        }
        else
        {
            infinityUI.SetActive(false);
            normalUI.SetActive(true);
            timeLabel = normalTimeLabel;
            timeProgress = normalTimeProgress;
        }

        // The tweens on the chosen label form the warning animation, turned on by DangerousTime
        // and off by NormalTime.
        timeTweener = timeLabel.GetComponents<UITweener>();

        // Assumes at least five labels; Awake numbers them 1 to 5 and clears their icons.
        for(int i = 0; i < 5; i++)
        {
            nextItemLabel[i].text = (1+i).ToString();
            SetItem(nextItemLabel[i], ITEM_KIND.NONE);
        }

        progressSprite = timeProgress.foregroundWidget.GetComponentInChildren<UISprite>();
    }
    public void DisplayTimeLabel(float time,float totalTime)
    {
        // Negative times show as "0" and others are floored, e.g. 4.9 shows "4".
        timeLabel.text = time < 0 ? "0" : Mathf.FloorToInt(time).ToString();
        timeProgress.Set(time / totalTime, true);

        // The warning uses hysteresis: it turns on at 3 seconds or less and clears only at 5 or
        // more, so between 3 and 5 the label keeps its state. While not in warning, NormalTime
        // reruns on every call.
        if (time >= 5.0f)
        {
            isDangerous = false;
        }

        if (time <= 3.0f && !isDangerous)
        {
            isDangerous = true;
            DangerousTime();
        }
        else
        {
            if (!isDangerous)
            {
                NormalTime();
            }
        }

    }

    void DangerousTime()
    {
        foreach(var it in timeTweener)
        {
            it.enabled = true;
            it.PlayForward();
        }
        
        timeLabel.color = Color.red;
    }

    void NormalTime()
    {
        foreach (var it in timeTweener)
        {
            it.enabled = false;
        }

        timeLabel.transform.localScale = Vector3.one;
        timeLabel.transform.localRotation = Quaternion.identity;
        timeLabel.color = Color.white;
    }

    public void SetRound(int round)
    {
        currRound = round;
        // Example: round 7 gives (6 / 5) * 5 + 1 = 6, so the labels read 6 to 10; round 5 gives 1.
        int startRound =((currRound - 1) / 5 ) * 5 + 1 ;

        for (int i = 0; i < 5; i++)
        {
            nextItemLabel[i].text = (startRound + i).ToString();
            SetItem(nextItemLabel[i], ITEM_KIND.NONE);
        }
        // The fifth slot always gets MAX, which falls to the default case and shows the reward
        // box.
        SetItem(nextItemLabel[nextItemLabel.Count - 1], ITEM_KIND.MAX);

        // Hides the next arrow when this block reaches lastRound.
        if(startRound >=lastRound - 4)
        {
            // With lastRound 20, the block starting at 16 hides the arrow and the block starting
            // at 11 shows it. While lastRound is still -1 the arrow is always hidden.
            nextSprite.enabled = false;
        }
        else
        {
            nextSprite.enabled = true;
        }

        // Position inside the block, from 0 to 4; round 7 gives 1.
        int slotIndex = (currRound - 1)%5;


        // Slots up to and including slotIndex get the clear sprite, the next line overrides
        // slotIndex with the current sprite, and later slots are blanked. For round 7: slot 0 is
        // clear, slot 1 is current, and slots 2 to 4 are empty.
        for ( int i= 0; i<slotIndex + 1; i++)
        {
            nextItemSprites[i].spriteName = itemClear;
        }

        nextItemSprites[slotIndex].spriteName = itemCurrent;
        for (int i = slotIndex + 1; i < 5; i++)
        {
            nextItemSprites[i].spriteName = string.Empty;
        }
        
    }

    public void NextRound()
    {
        currRound++;
        SetRound(currRound);
    }

    public void SetItem(UILabel obj, ITEM_KIND kind)
    {
        UISprite sp = obj.gameObject.GetComponentInChildren<UISprite>();
        switch (kind)
        {
            case ITEM_KIND.HINT_ITEM:
                obj.text = string.Empty;
                sp.spriteName = "item_hint";
                sp.MakePixelPerfect();
                sp.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
                break;
            case ITEM_KIND.ADD_TIME:
                obj.text = string.Empty;
                sp.spriteName = "item_time_add";
                sp.MakePixelPerfect();
                sp.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                break;
            default:
                obj.text = string.Empty;
                sp.spriteName = "reward_box";
                sp.MakePixelPerfect();
                sp.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
                break;
            // NONE only swaps the sprite name and leaves the label text unchanged, so the round
            // numbers written by Awake and SetRound remain visible.
            case ITEM_KIND.NONE:
                sp.spriteName = " ";
                break;
        }
    }

    public void progressEffStart(bool isPlay) {
        if (isPlay)
        {
            par.Play();
        }
        else {
            par.Stop();
        }
    }

    public void SetLast(int round)
    {
        lastRound = round;
    }
}
