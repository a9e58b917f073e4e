/*
 * Shows mission progress either as "current/target" or, in infinite mode, as a remaining count.
 * TargetNum must be set before SetLabel, and each ChangeLabelCount then counts the target down
 * when GlobalManager reports infinite mode with isTutorial set, and counts current up otherwise:
 * SetLabel(2) with target 5 shows "2/5", then "3/5".
 */
using UnityEngine;

public class MissionBoard : MonoBehaviour
{
    // 미션 캐릭터 이미지 스프라이트
    public UISprite missionCharacterSprite;
    public UISprite missionInfCharacterSprite;

    // 미션 크 스테이지 라벨
    public UILabel missionLabel;
    
    // 미션 무한 모드 라벨
    public UILabel missionInfLabel;

    private int targetNum;
    private int currentNum;

    public int TargetNum
    {
        set { targetNum = value; }
    }

    public void SetLabel(int currTargetNum) 
    {
        missionInfLabel.text = targetNum.ToString();
        missionLabel.text = string.Format("{0}/{1}", currTargetNum, targetNum);
        currentNum = currTargetNum;
    }

    public void SetCharacter(string characterSprite)
    {
        missionCharacterSprite.spriteName = characterSprite;
        missionInfCharacterSprite.spriteName = characterSprite;
    }
    
    public void ChangeLabelCount()
    {
        if (Singleton<GlobalManager>.Instance.IsInfinty && Singleton<GlobalManager>.Instance.SaveCloudData.isTutorial)
        {
            targetNum--;
            missionInfLabel.text = targetNum.ToString();
        }
        else
        {
            currentNum++;
            missionLabel.text = string.Format("{0}/{1}", currentNum, targetNum);
        }
    }
}
