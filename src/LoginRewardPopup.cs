/*
 * Tracks and shows a daily login reward calendar. Its state is a RewardInfos list, saved as JSON
 * both in the cloud save data and under "DailyRewardData" in SecurityPlayerPrefs. CheckReward
 * moves the current day forward once per new calendar day, marks that day ENABLE and saves.
 * ShowPopup pushes the list into the item views, then, if the list and views differ in length,
 * loads a list from cloud data, the prefs copy, the remote config or a built-in seven-day set, in
 * that order. SaveReceiveData marks a claimed day RECEIVED.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable] 

public class LoginRewardPopup : PopupBase
{
    public List<LoginRewardItem> itemList;

    [SerializeField]
    public RewardInfos infos = new RewardInfos();

    /// <summary>
    /// The zero-based index of the current reward day, read from cloud data by CheckReward.
    /// SetItemData highlights this entry.
    /// </summary>
    private int rewardCount = 0;
    private DateTime rewardStartTime;

    public UILabel noticeLabel;

    public UIEventListener cancelListener;

    public DailyDegate getDailyRewardDelegate;

    protected override void Awake()
    {
        base.Awake();

        this.gameObject.SetActive(false);

        cancelListener.onClick = OnClickCancel;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// Returns false only when the event end time is five or more days past. Inside that window it
    /// returns true without advancing or saving. For example, with an end on the 10th at noon, the
    /// 13th returns true at once and the 16th returns false.
    /// </summary>
    public bool CheckReward()
    {        
        rewardCount = Singleton<GlobalManager>.Instance.SaveCloudData.rewardCount;
                
        // Dates are written in the sortable "s" form, which DateTime.Parse reads in any culture.
        // It throws if the stored string is empty or in a form the current culture can't parse.
        DateTime endTime = DateTime.Parse(Singleton<GlobalManager>.Instance.SaveCloudData.rewardEndTime);
        DateTime currenTime = DateTime.Now;
                        
        if(endTime < currenTime)
        {            
            if(endTime.AddDays(5) > currenTime)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }

        DateTime latestLoginTime = DateTime.Parse(Singleton<GlobalManager>.Instance.SaveCloudData.rewardLastestTime);
        // Only calendar dates count. A last login at 23:50 and a check at 00:10 the next day give
        // diffDay 1.
        int diffDay = (currenTime.Date - latestLoginTime.Date).Days;
         
        if(diffDay >= 1)
        {
            // The limit Count - 1 keeps rewardCount + 1 a valid index of the reward list. On its
            // last day, later days do not advance the index.
            if (rewardCount < infos.rewardList.Count - 1)
            {
                Singleton<GlobalManager>.Instance.SaveCloudData.rewardLastestTime = currenTime.ToString("s");
                // The prefs copy uses the current culture's default format, while the cloud copy
                // uses "s".
                SecurityPlayerPrefs.SetString("LastestLoginTime", currenTime.ToString());                

                rewardCount += 1;
                SecurityPlayerPrefs.SetInt("DailyRewardCount", rewardCount);
                Singleton<GlobalManager>.Instance.SaveCloudData.rewardCount = rewardCount;

                infos.rewardList[rewardCount].state = LOGIN_REWARD.ENABLE;
            }                        
        }
        else
        {
            // Here diffDay is 0 or negative. Only the day of the month is compared, so a date
            // earlier than the last login passes only when it shares that day number.
            if(latestLoginTime.Day == currenTime.Day)
            {
                // A day still READY becomes claimable; ENABLE or RECEIVED entries are left as they
                // are.
                if (infos.rewardList[rewardCount].state == LOGIN_REWARD.READY)
                {
                    Singleton<GlobalManager>.Instance.SaveCloudData.rewardLastestTime = currenTime.ToString("s");
                    SecurityPlayerPrefs.SetString("LastestLoginTime", currenTime.ToString());

                    infos.rewardList[rewardCount].state = LOGIN_REWARD.ENABLE;
                }
            }            
        }

        // Every path that reaches here writes the list to both stores and calls SaveData, even
        // when nothing changed.
        Singleton<GlobalManager>.Instance.SaveCloudData.rewardData = JsonUtility.ToJson(infos);
        SecurityPlayerPrefs.SetString("DailyRewardData", Singleton<GlobalManager>.Instance.SaveCloudData.rewardData);

        Singleton<GlobalManager>.Instance.SaveData();

        return true;
    }

    public override void ShowPopup()
    {
        SetItemData();

        noticeLabel.text = Localization.Get("UI_POPUP_DAILY_NOTICE");

        // Loading runs only when the list length differs from the number of item views.
        // SetItemData has already run above with the list as it was before.
        if (infos.rewardList.Count != itemList.Count)
        {
            // Sources are tried in order: cloud data, then the prefs copy, then the remote config,
            // then the built-in list.
            if (!Singleton<GlobalManager>.Instance.SaveCloudData.rewardData.Equals(string.Empty))
            {
                infos = JsonUtility.FromJson<RewardInfos>(Singleton<GlobalManager>.Instance.SaveCloudData.rewardData);
            }
            else
            {
                string rewardData = SecurityPlayerPrefs.GetString("DailyRewardData", string.Empty);

                if (rewardData.Equals(string.Empty))
                {
                    string _rewardEventInfo = Singleton<RemoteConfig>.Instance.attendance_event_reward;

                    if (_rewardEventInfo.Equals(string.Empty))
                    {
                        SetDailyItem();
                    }
                    else
                    {
                        infos = JsonUtility.FromJson<RewardInfos>(_rewardEventInfo);
                    }
                }
                else
                {
                    // The prefs copy is copied into cloud data first, so later saves carry it.
                    Singleton<GlobalManager>.Instance.SaveCloudData.rewardData = rewardData;
                    infos = JsonUtility.FromJson<RewardInfos>(Singleton<GlobalManager>.Instance.SaveCloudData.rewardData);
                }
            }
        }

        base.ShowPopup();

        Singleton<PopupManager>.Instance.AddEscape(this);
    }

    public void SetItemData()
    {
        // Each list index also indexes itemList, so a list longer than itemList throws. The day
        // number shown is i + 1.
        for (int i = 0; i < infos.rewardList.Count; i++)
        {
            itemList[i].Init(infos.rewardList[i].id, infos.rewardList[i].count, (i + 1), infos.rewardList[i].state);
            itemList[i].getDailyRewardDelegate = this.getDailyRewardDelegate;
        }

        // The highlight is skipped when the current day has no item view.
        if (rewardCount < itemList.Count)
        {
            itemList[rewardCount].SetNow();
        }        
    }

    public void SetDailyItem()
    {
        // Rebuilds seven days: the first is ENABLE and so can be claimed at once, and the rest are
        // READY.
        infos.rewardList.Clear();
        infos.rewardList.Add(new RewardInfo { id = 3, count = 300, state = LOGIN_REWARD.ENABLE });

        infos.rewardList.Add(new RewardInfo { id = 0, count = 1, state = LOGIN_REWARD.READY });

        infos.rewardList.Add(new RewardInfo { id = 3, count = 500, state = LOGIN_REWARD.READY });

        infos.rewardList.Add(new RewardInfo { id = 0, count = 3, state = LOGIN_REWARD.READY });

        infos.rewardList.Add(new RewardInfo { id = 3, count = 1000, state = LOGIN_REWARD.READY });

        infos.rewardList.Add(new RewardInfo { id = 0, count = 5, state = LOGIN_REWARD.READY });

        infos.rewardList.Add(new RewardInfo { id = 4, count = 1291, state = LOGIN_REWARD.READY });
    }

    /// <summary>
    /// Appends a single entry without clearing the list.
    /// </summary>
    public void SetDailyItem(int kind, int value, LOGIN_REWARD rewardState)
    {
        infos.rewardList.Add(new RewardInfo { id = kind, count = value, state = rewardState });
    }

    /// <summary>
    /// Writes to both stores but does not call SaveData, unlike CheckReward. The index must be in
    /// range.
    /// </summary>
    public void SaveReceiveData(int index)
    {
        infos.rewardList[index].state = LOGIN_REWARD.RECEIVED;

        Singleton<GlobalManager>.Instance.SaveCloudData.rewardData = JsonUtility.ToJson(infos);
        SecurityPlayerPrefs.SetString("DailyRewardData", Singleton<GlobalManager>.Instance.SaveCloudData.rewardData);
    }

    /// <summary>
    /// Runs the same fallback chain as ShowPopup but skips the prefs copy and loads whatever the
    /// list length.
    /// </summary>
    public void LoadReceiveData()
    {
        if (!Singleton<GlobalManager>.Instance.SaveCloudData.rewardData.Equals(string.Empty))
        {
            infos = JsonUtility.FromJson<RewardInfos>(Singleton<GlobalManager>.Instance.SaveCloudData.rewardData);
        }
        else
        {
            string _rewardEventInfo = Singleton<RemoteConfig>.Instance.attendance_event_reward;

            if (_rewardEventInfo.Equals(string.Empty))
            {
                SetDailyItem();
            }
            else
            {
                infos = JsonUtility.FromJson<RewardInfos>(_rewardEventInfo);
            }
        }        
    }

    private void OnClickCancel(GameObject go)
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);
        PlayTween(false);
        Singleton<PopupManager>.Instance.DelEscape(this);
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (isFoward == false)
        {
            if (popupTweens[0] != null)
            {
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
            }
        }
        else
        {
            popupTweens[0].onFinished.Clear();
        }

        base.PlayTween(isFoward, isReset);
    }

    protected override void EscFuncion()
    {
        base.EscFuncion();
    }

    /// <summary>
    /// True when at least one day is ENABLE, that is, claimable and not yet received.
    /// </summary>
    public bool CheckNewReward()
    {
        int enabledCount = 0;

        for (int i = 0; i < infos.rewardList.Count; i++)
        {
            if (infos.rewardList[i].state == LOGIN_REWARD.ENABLE)
            {
                enabledCount += 1;
            }
        }

        if( enabledCount > 0)
        {
            return true;
        }

        return false;
    } 

    /// <summary>
    /// False once five days have passed after the end time, the same window CheckReward uses.
    /// </summary>
    public bool CheckGetReward()
    {
        DateTime endTime = DateTime.Parse(Singleton<GlobalManager>.Instance.SaveCloudData.rewardEndTime);
        DateTime currenTime = DateTime.Now;

        if (endTime.AddDays(5) < currenTime)
        {
            return false;
        }

        return true;
    }
}
