// Stand-in for NGUI's Localization and UILocalize. No localisation table ships, so every key reads as itself.
using UnityEngine;

public static class Localization
{
	public static string Get(string key, bool warnIfMissing = true)
	{
		return key;
	}

	public static bool Exists(string key)
	{
		return false;
	}
}

/// <summary>Keeps the UILabel on its object showing Localization.Get(key).</summary>
public class UILocalize : MonoBehaviour
{
	[SerializeField] string mKey;
	bool mStarted;

	public string key
	{
		get { return mKey; }
		set
		{
			mKey = value;
			Apply();
		}
	}

	void Start()
	{
		mStarted = true;
		Apply();
	}

	void OnEnable()
	{
		if (mStarted) Apply();
	}

	void Apply()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(mKey)) label.text = Localization.Get(mKey);
	}
}
