/*
 * Shows a speech balloon with localized chat text and hides it after GlobalManager's
 * enableChatHintTime seconds, counted down in Update. Random chats avoid the last three picks, and
 * once a special chat is shown, normal chats are blocked until OffGuideChat clears nowSpecial.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideChat : MonoBehaviour
{
    // 말풍선 UI
    public UISprite chatBalloon;
    public UILabel chatLabel;
    
    // 질문 중복되지 않게 처리
    private List<int> numbers = new List<int>(){1,2,3,4,5,6,7};
    private List<int> enableNum = new List<int>();

    private float enableTime;
    private bool isEnabled;
    private int nowSpecial = -1;

    private void Awake()
    {
        OffGuideChat();
    }

    private void Update()
    {
        if (isEnabled)
        {
            enableTime -= Time.deltaTime;

            if (enableTime < 0)
            {
                OffGuideChat();
            }
        }
    }

    public void OffGuideChat()
    {
        isEnabled = false;
        gameObject.SetActive(false);
        nowSpecial = -1;
    }

    public void SetGuideChat()
    {
        if (nowSpecial > -1)
        {
            return;
        }
        
        // 말풍선에 나올 숫자 선정
        int chatNum = numbers[Random.Range(0, numbers.Count)];
        enableNum.Add(chatNum);

        // Keeps at most three recent picks: after a, b, c the fourth pick d pushes a back into the
        // pool, so d can never equal a.
        if (enableNum.Count > 3)
        {
            int remove = enableNum[0];
            numbers.Add(remove);
            enableNum.Remove(remove);
        }
        //중복되지 않게 리스트에서 해당 숫자 제거
        numbers.Remove(chatNum);

        SetLabel(Localization.Get(string.Format("Normal_Guide_Chat_{0}", chatNum)));
    }

    public void SetGuideChat(int num)
    {
        if (nowSpecial > -1)
        {
            return;
        }

        if (num == -1)
        {
            return;
        }
        
        SetLabel(Localization.Get(string.Format("Normal_Guide_Chat_{0}", num)));
    }

    public void SetSpecialGuideChat(SPECIAL_GUIDECHAT num)
    {
        // While OVER_MATCH is shown, only specials numbered OVER_MATCH or lower can replace it.
        if (nowSpecial == (int)SPECIAL_GUIDECHAT.OVER_MATCH && num > SPECIAL_GUIDECHAT.OVER_MATCH)
        {
            return;
        }

        nowSpecial = (int) num;
        
        SetLabel(Localization.Get(string.Format("Special_Guide_Chat_{0}", nowSpecial)));
    }

    public void SetLabel(string str)
    {
        gameObject.SetActive(true);
        isEnabled = true;
        enableTime = Singleton<GlobalManager>.Instance.enableChatHintTime;
        chatLabel.text = str;
        // The balloon is padded 90 around the label; a 200 by 40 label gives a 290 by 130 balloon.
        chatBalloon.height = 90 + chatLabel.height;
        chatBalloon.width = 90 + chatLabel.width;
    }
}
