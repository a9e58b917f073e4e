/*
 * Drives the mission info panel. SetTargetSprite sets the target image, places MovePosition at the
 * infinity or normal anchor and stores its local position as moveTweener's destination. ShowInfo
 * and DisappearInfo scale the panel in and out, and DisappearInfo deactivates it when the tween
 * ends. In infinity mode the stage label shows the current and final round, so SetEndRound must
 * come before SetStageLabel.
 */
using UnityEngine;

public class TargetInfo : Singleton<TargetInfo>
{
    public UISprite TargetImg;
    public UILabel TargetCount;
    public UILabel stageLabel;
    public GameObject MovePosition;
    public Transform NormalPos;
    public Transform InfPos;
    public TweenPosition moveTweener;
    public TweenPosition moveInfoTweener;
    public TweenScale scaleInfoTweener;
    int endRound;
    public void SetTargetSprite(string imgName)
    {
        TargetImg.spriteName = imgName;

        if (GlobalManager.Instance.IsInfinty)
        {
            MovePosition.transform.position = InfPos.position;
        }
        else
        {
            MovePosition.transform.position = NormalPos.position;
        }

        // Reading localPosition after the move converts the world anchor to local space.
        moveTweener.to = MovePosition.transform.localPosition;
    }

    public void SetCount(int count)
    {
        TargetCount.text = string.Format("X {0}", count);
    }

    public void SetEndRound(int value)
    {
        endRound = value;
    }

    public void SetStageLabel(int num)
    {
        if (GlobalManager.Instance.IsInfinty)
        {
            // Example: num 3 with endRound 20 gives "3R / 20R".
            stageLabel.text = string.Format("{0}R / {1}R", num,endRound);
        }
        else
        {

            stageLabel.text = string.Format("Stage {0}", num);
        }
    }

    public void ShowInfo()
    {
        gameObject.SetActive(true);
        // Clears any DisableInfo left by an earlier DisappearInfo, which would otherwise
        // deactivate the panel right after it appears.
        scaleInfoTweener.onFinished.Clear();
        scaleInfoTweener.PlayForward();
        scaleInfoTweener.ResetToBeginning();
    }

    public void MoveTarget()
    {
    }

    public void DisappearInfo()
    {
        scaleInfoTweener.AddOnFinished(DisableInfo);
        scaleInfoTweener.PlayReverse();
        scaleInfoTweener.ResetToBeginning();
    }

    public void DisableInfo()
    {
        gameObject.SetActive(false);
    }

    public Vector3 missionPos()
    {
        return MovePosition.transform.localPosition;
    }

    public float InfoTime()
    {
        // The same tween runs both ShowInfo and DisappearInfo, so this is the length of either
        // animation.
        return scaleInfoTweener.duration;
    }
}
