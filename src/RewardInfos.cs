/*
 * Lets Unity save the login reward list by turning each RewardInfo into a JSON string in saveList
 * before serializing and parsing the strings back into rewardList after loading. rewardList is
 * hidden in the inspector, and saveList carries the stored data.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardInfo
{
    public int id;
    public int count;
    public LOGIN_REWARD state;
}

[System.Serializable]
public class RewardInfos : ISerializationCallbackReceiver
{
    [HideInInspector]
    public List<RewardInfo> rewardList = new List<RewardInfo>();
    [SerializeField]
    List<string> saveList = new List<string>();

    public void OnBeforeSerialize()
    {
        saveList.Clear();
        for(int i = 0;i < rewardList.Count;i++)
        {
            saveList.Add(JsonUtility.ToJson(rewardList[i]));
        }
    }

    public void OnAfterDeserialize()
    {
        rewardList.Clear();
        for (int i = 0; i < saveList.Count; i++)
        {
            rewardList.Add(JsonUtility.FromJson<RewardInfo>(saveList[i]));
        }
    }
}
