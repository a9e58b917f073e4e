// Stand-in for NGUI's tweens: UITweener and TweenPosition, TweenScale, TweenAlpha.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mWait;

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); Sample(mFactor, false); }
	}

	/// <summary>Advances by Time.deltaTime after the delay; a Once tween that reaches its end samples it,
	/// disables itself and runs onFinished once with current set.</summary>
	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0.0001f) return;
		}

		mFactor += duration > 0f ? dt / duration * mDirection : mDirection;

		if (style == Style.Loop)
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Plays from the current factor. Replayed from its own onFinished towards the end it
	/// already sits at, a Once tween stays finished rather than finishing again.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
		if (current == this && style == Style.Once && (forward ? mFactor >= 1f : mFactor <= 0f)) enabled = false;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction (0 forward, 1 reverse), with the delay to wait again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>Fades the UIWidget or UIPanel on this object, else the first widget below it.</summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		float a = from + (to - from) * factor;
		UIWidget w = GetComponent<UIWidget>();
		UIPanel p = w == null ? GetComponent<UIPanel>() : null;
		if (w == null && p == null) w = GetComponentInChildren<UIWidget>();
		if (w != null) w.alpha = a;
		else if (p != null) p.alpha = a;
	}
}
