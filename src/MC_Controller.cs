using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Megacool sharing and the invite popups.
/// </summary>
public class MC_Controller : Singleton<MC_Controller>
{
    public bool Init_Event = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // (25.07.23) 메가쿨
    public void ReceivePopup()
    {
        // The popup text is fixed here and does not come from Localization.
        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "메가쿨", "게임을 공유 받고 설치 했습니다.", null, null);
    }

    // (25.07.23) 메가쿨
    public void SendPopup()
    {
        CommonPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.CONFIRM, "메가쿨", "친구가 게임을 설치 했습니다.", null, null);
    }

    public void share()
    {
        // Customize the message text, used for manual sharing
        MegacoolConfiguration.Instance.sharingText = "내 점수를 이겨봐!";

        // Another example where we have some custom properties (deep link data)
        // on the Megacool share link
        string deeplinkPath = "level5/battle?username=player01";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("welcomeText", "Your friend has invited you!");
        string sharingTxt = string.Empty;
        // Integer Random.Range excludes its upper bound, so this yields 0 or 1 only.
        switch (Random.Range(0, 2))
        {
            case 0:
                sharingTxt = Localization.Get("SHARE_TEXT_0", true);
                break;
            case 1:
                sharingTxt = Localization.Get("SHARE_TEXT_1", true);
                break;
            case 2:
                sharingTxt = Localization.Get("SHARE_TEXT_2", true);
                break;
            default:
                sharingTxt = Localization.Get("SHARE_TEXT_0", true);
                break;
        }
        // The LINK strategy shares a link together with the chosen localized text.
        Megacool.Instance.Share(new MegacoolShareConfig
        {
            Strategy = MegacoolSharingStrategy.LINK,
            Message = sharingTxt
        });
    }

    public void RefreshButton()
    {
        // You should normally not have to manually refresh the shares.
        // It will be done automatically on init.
        Megacool.Instance.GetShares((shares) =>
        {
        });
    }


}
