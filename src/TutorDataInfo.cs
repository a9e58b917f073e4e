//------------------------------------------------------------------
//
//	스테이지 클리어 정보 파싱
//
//------------------------------------------------------------------
public class STAGECLEAR {
	public int stageNum;
	public int starCount;
	public int score;
	public int gold;
}

//------------------------------------------------------------------
//
//	레벨 보상 받았는지 체크
//
//------------------------------------------------------------------
[System.Serializable]
public class LEVELREWARD {
	/// <summary>
	/// Marked Serializable so JsonUtility can store it as a value in TotalSaveData's
	/// levelClearRewardData; STAGECLEAR lacks the attribute, so JsonUtility skips it when it is a
	/// field of another serialized type.
	/// </summary>
	public int normalClear;
	public int normalReward;
	public int perfactClear;
	public int perfactReward;
}
