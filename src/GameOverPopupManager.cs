/*
 * Game-over popup that turns clicks on its home, restart and store buttons into calls on delegate
 * fields, each called only when it is set. It registers itself for escape handling when shown and
 * removes that registration on restart or escape. On close it plays its animation backwards and
 * closes once that animation finishes.
 */
using UnityEngine;

//게임 오버 팝업
public class GameOverPopupManager : PopupBase
{
    //상점 버튼
    public UIEventListener storeListener;

    //다시 시작 버튼
    public UIEventListener reStartListener;

    //상점 이벤트
    public BunttonEvent shopEvnet;

    //다시 시작 이벤트
    public BunttonEvent reStartEvnet;

    //홈 버튼
    public UIEventListener homeListener;
    //홈 버튼 이벤트
    public BunttonEvent homeEvnet;

    protected override void Awake()
    {
        base.Awake();
        // Click handlers are wired after the base setup, so all three listeners must be assigned
        // before Awake runs.
        homeListener.onClick = OnClickHome;
        reStartListener.onClick = OnClickReStart;
        storeListener.onClick = OnClickStore;
    }


    public void OnClickStore(GameObject go)
    {
        if (shopEvnet != null)
        {
            shopEvnet();
        }
    }
    public void OnClickHome(GameObject go)
    {
        if (homeEvnet != null)
        {
            homeEvnet();
        }
    }

    public void Restart()
    {
        if (reStartEvnet != null)
        {
            reStartEvnet();
        }
    }

    public void OnClickReStart(GameObject go)
    {
        if (reStartEvnet != null)            
        {
            reStartEvnet();
        }
        // Removes the escape registration made in ShowPopup, so escape no longer reaches this
        // popup after a restart.
        Singleton<PopupManager>.Instance.DelEscape(this);
    }    

    //Tween추가 인터벌 설정
    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (!isFoward)
        {            
            if (popupTweens[0] != null)            
            {
                // Closing hooks ClosePopup to the first tween's finish, so the popup closes only
                // after the reverse animation ends.
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
            }
        }
        else
        {
            // Opening clears those finish handlers, so a ClosePopup left from an earlier close
            // does not fire when the open animation completes.
            popupTweens[0].onFinished.Clear();
        }
        base.PlayTween(isFoward, isReset);
    }

    public void CloseResultPopup()
    {
        PlayTween(false);
    }

    public override void ShowPopup()
    {
        base.ShowPopup();
        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    //ESC기능
    protected override void EscFuncion()
    {
        Singleton<PopupManager>.Instance.DelEscape(this);
        if (homeEvnet != null)
        {
            homeEvnet();
        }
    }
}
