/*
 * Grants rewards for sharing events and shows their effect. The ShowPopup_ handlers send
 * install-type events to a one-hint reward and share-type events to a two-board reward; the
 * dismissed-share handler does nothing. Item counts go to GlobalManager before the effect object
 * is checked, so rewards are granted even when no RewardManager is set.
 */
using UnityEngine;



public class Reward_Controller : Singleton<Reward_Controller>
{
    public RewardManager rewardMgr;
    /// <summary>
    /// Run by endAction, which the share reward passes to EnableEffect; endAction clears it after
    /// one call, so it must be set again for each share.
    /// </summary>
    ActionDelegate endDelegate = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowPopup_ShareRecieved()
    {
        GetInviteReward_Install();
    }

    public void ShowPopup_ShareOpen()
    {
        GetInviteReward_Install();
    }

    public void ShowPopup_CompleteSharing()
    {
        GetInviteReward_Share();
    }

    public void ShowPopup_SharedPossibly()
    {
        GetInviteReward_Share();
    }

    public void ShowPopup_DismissedShring()
    {

    }

    public void ShowPopup_LinkCliked()
    {
        GetInviteReward_Share();
    }

    public void GetInviteReward_Click()
    {
        // Each of the three invite rewards adds one hint item and shows the hint effect with no
        // completion callback.
        Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.HINT_ITEM, 1);
        if (rewardMgr == null)
        {
            return;
        }
        rewardMgr.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT, 1, null);
    }

    public void GetInviteReward_Open()
    {
        Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.HINT_ITEM, 1);
        if (rewardMgr == null)
        {
            return;
        }
        rewardMgr.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT, 1, null);
    }

    public void GetInviteReward_Install()
    {
        Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.HINT_ITEM, 1);
        if (rewardMgr == null)
        {
            return;
        }
        rewardMgr.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_HINT, 1, null);
    }

    public void GetInviteReward_Share()
    {
        // A shareCount of 0 or less grants nothing and leaves endDelegate unchanged.
        if (Singleton<GlobalManager>.Instance.shareCount > 0)
        {
            Singleton<GlobalManager>.Instance.AddItemCount(ITEM_KIND.ADD_BOARD_COUNT, 2);
            Singleton<GlobalManager>.Instance.SaveData();
            if (rewardMgr == null)
            {
                return;
            }
            rewardMgr.EnableEffect(EVENT_ITEM_TYPE.EVENT_ITEM_TYPE_RETURN, 2, endAction);
        }
    }

    public void SetObject(RewardManager mgr)
    {
        this.rewardMgr = mgr;
    }

    public void SetEndAction(ActionDelegate del)
    {
        endDelegate = del;     
    }
    private void endAction()
    {
        if (endDelegate != null)
        {
            endDelegate();
            endDelegate = null;
        }

    }
}
