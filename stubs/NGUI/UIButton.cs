// Stand-in for NGUI's UIButtonColor (its State) and UIButton: button state, enabled flag and the onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	/// <summary>The object whose UISprite shows normalSprite; this object when unset.</summary>
	public GameObject tweenTarget;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] bool mIsEnabled = true;
	State mState = State.Normal;
	bool mInitDone;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) ApplySprite();
		}
	}

	/// <summary>Off turns the collider off and shows the Disabled state; clicks are then ignored.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled) return false;
			BoxCollider col = GetComponent<BoxCollider>();
			return col == null || col.enabled;
		}
		set
		{
			mIsEnabled = value;
			BoxCollider col = GetComponent<BoxCollider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	/// <summary>
	/// In this stub immediate is ignored and no colour tween runs; only the sprite is updated.
	/// </summary>
	public void SetState(State state, bool immediate)
	{
		mState = state;
		ApplySprite();
	}

	/// <summary>
	/// In this stub every state shows normalSprite, unlike NGUI, which can show separate hover,
	/// pressed and disabled sprites.
	/// </summary>
	void ApplySprite()
	{
		if (string.IsNullOrEmpty(mNormalSprite)) return;
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = mNormalSprite;
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	protected void Start()
	{
		if (!mInitDone) OnInit();
		if (!mIsEnabled) SetState(State.Disabled, true);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnDragOut()
	{
		if (isEnabled) SetState(State.Normal, false);
	}

	protected virtual void OnClick()
	{
		if (!isEnabled || !NGUITools.Interactive(this)) return;
		UIButton before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}
