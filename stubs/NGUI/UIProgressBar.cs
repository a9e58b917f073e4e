// Stand-in for NGUI's UIProgressBar and UISlider: a 0..1 value with an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	/// <summary>Shows the value: a sprite's fillAmount follows it.</summary>
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { Set(value, true); }
	}

	/// <summary>Clamps to 0..1; when the value changes, updates the foreground and, if notify, runs onChange.</summary>
	public void Set(float value, bool notify = true)
	{
		value = Mathf.Clamp01(value);
		if (value == mValue) return;
		mValue = value;
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null) sprite.fillAmount = value;
		if (notify)
		{
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UISlider : UIProgressBar
{
	/// <summary>A horizontal drag moves the value by delta over the foreground's width.</summary>
	protected void OnDrag(Vector2 delta)
	{
		if (!NGUITools.Interactive(this)) return;
		float w = foregroundWidget != null && foregroundWidget.width > 0 ? foregroundWidget.width : 100f;
		value = value + delta.x / w;
	}

	/// <summary>Letting go ends the drag: onDragFinished runs.</summary>
	protected void OnPress(bool pressed)
	{
		if (!pressed && onDragFinished != null && NGUITools.Interactive(this)) onDragFinished();
	}
}
