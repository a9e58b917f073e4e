using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------
//
//	전체 저장용 데이터
//
//------------------------------------------------------------------

[System.Serializable]
public class TotalSaveData :ISerializationCallbackReceiver
{
	public string saveTime;
	public int userGold;
	public int totalPelicon;
	/// <summary>
	/// Holds one counter per ITEM_KIND unless loaded data replaces the array.
	/// </summary>
	public int[] itemCount = new int[(int)ITEM_KIND.MAX];


	public int totalStar;

	public bool isTutorial;

	public string clearData = string.Empty;
	public string clearRewardData = string.Empty;

	public bool INFOCONFIRM;

	//sotre 이벤트 저장 정보
	public int eventPopupId;

	public string challengeHighScore = string.Empty;
	public string challengeHighRound = string.Empty;

	public int ReviewCount = 1;
	public int rewardCount;
	/// <summary>
	/// The defaults use the device's local clock, written in the sortable "s" form so that they
	/// read back whatever the device's culture.
	/// </summary>
	public string rewardEndTime = System.DateTime.Now.Date.AddDays(10).ToString("s");
	public string rewardLastestTime = System.DateTime.Now.ToString("s");
	public string rewardData = string.Empty;

	public List<int> ownershipCharacterList = new List<int>();

	public bool noAdPurchase;

	public bool ReviewEnd;
	
	public SerializableDictionary<string, string> stageClearData = new SerializableDictionary<string, string>();
	public SerializableDictionary<string, LEVELREWARD> levelClearRewardData = new SerializableDictionary<string, LEVELREWARD>();

	public SerializableDictionary<int, int> ChallengHighScoreData = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> ChallengHighRoundData = new SerializableDictionary<int, int>();

	//레벨 데이터  및 리퀘스트 데이터는 서버 값
	public int levelState;

	/// <summary>
	/// Not a Unity message, since this is not a MonoBehaviour; it runs only when some caller
	/// invokes it.
	/// </summary>
	public void Awake()
	{
		eventPopupId = SecurityPlayerPrefs.GetInt("EVENT_ID", -1);
	}

	//------------------------------------------------------------------
	//
	//	Seriaize Method
	//
	//------------------------------------------------------------------
	public void OnBeforeSerialize()
	{
		// JsonUtility cannot write these dictionaries as fields directly, so each one is flattened
		// to a JSON string before the save is written.
		clearData = JsonUtility.ToJson(stageClearData);
		clearRewardData = JsonUtility.ToJson(levelClearRewardData);
		challengeHighScore = JsonUtility.ToJson(ChallengHighScoreData);
		challengeHighRound = JsonUtility.ToJson(ChallengHighRoundData);

	}

	/// <summary>
	/// Rebuilds the dictionaries from their strings after loading; an empty string leaves the
	/// emptied dictionary.
	/// </summary>
	public void OnAfterDeserialize()
	{
		// A save without one of these strings keeps its empty initial value.
		stageClearData.Clear();
			if (clearData.Length > 0){
			// The result is a new object, so any reference held to the old dictionary no longer
			// sees saved data.
			stageClearData = JsonUtility.FromJson<SerializableDictionary<string, string>>(clearData);
		}

		levelClearRewardData.Clear();
		if (clearRewardData.Length > 0){
			levelClearRewardData = JsonUtility.FromJson<SerializableDictionary<string, LEVELREWARD>>(clearRewardData);
		}

		ChallengHighScoreData.Clear();
		if (challengeHighScore.Length > 0)
		{
			ChallengHighScoreData = JsonUtility.FromJson<SerializableDictionary<int, int>>(challengeHighScore);
		}

		ChallengHighRoundData.Clear();
		if(challengeHighRound.Length > 0)
		{
			ChallengHighRoundData = JsonUtility.FromJson<SerializableDictionary<int, int>>(challengeHighRound);
		}
	}
}
