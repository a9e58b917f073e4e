// Stand-in for NGUI's UIToggle: a checkbox or one tab of a group, with an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mActive = new List<UIToggle>();

	/// <summary>The toggle whose onChange list is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles sharing a non-zero group are exclusive: turning one on turns the others off.</summary>
	public int group;
	public bool startsActive;
	/// <summary>Lets a click turn off the one toggle that is on in its group.</summary>
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { Set(value, true); }
	}

	/// <summary>Before Start this only sets the starting state (Start then raises onChange for it).</summary>
	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			startsActive = state;
			if (state && group != 0) TurnOthersOff(notify);
			return;
		}
		if (mIsActive == state) return;
		if (state && group != 0) TurnOthersOff(notify);
		mIsActive = state;
		if (notify)
		{
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void TurnOthersOff(bool notify)
	{
		foreach (UIToggle t in mActive.ToArray())
		{
			if (t == null) mActive.Remove(t);
			else if (t != this && t.group == group)
			{
				if (t.mStarted) t.Set(false, notify);
				else t.startsActive = false;
			}
		}
	}

	void OnEnable()
	{
		if (!mActive.Contains(this)) mActive.Add(this);
	}

	void OnDisable()
	{
		mActive.Remove(this);
	}

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (!enabled || !NGUITools.Interactive(this)) return;
		if (value && group != 0 && !optionCanBeNone) return;
		Set(!value, true);
	}
}
