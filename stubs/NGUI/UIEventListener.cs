// Stand-in for NGUI's UIEventListener: turns OnClick/OnPress/OnDrag messages into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Only click, press and drag are passed to delegates in this stub; NGUI's listener also
	/// forwards hover, select, drop and more.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick()
	{
		if (onClick != null && NGUITools.Interactive(this)) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null && NGUITools.Interactive(this)) onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null && NGUITools.Interactive(this)) onDrag(gameObject, delta);
	}
}
