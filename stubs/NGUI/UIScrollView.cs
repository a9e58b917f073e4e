// Stand-in for NGUI's scrolling: UIScrollView, UIDragScrollView and UICenterOnChild.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	Vector3 mStartPos;
	Vector2 mStartClip;
	bool mStartSet;

	/// <summary>The clipping panel on this object (added if the object lacks one).</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	void Start()
	{
		Remember();
	}

	void Remember()
	{
		if (mStartSet) return;
		mStartSet = true;
		mStartPos = transform.localPosition;
		mStartClip = panel.clipOffset;
	}

	/// <summary>Back to where the view was when it started.</summary>
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPos;
		panel.clipOffset = mStartClip;
	}

	/// <summary>Moves the content; the clip region moves the other way so it stays put on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		relative.z = 0f;
		transform.localPosition = transform.localPosition + relative;
		panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
	}

	public void Press(bool pressed)
	{
		if (pressed) return;
		UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
		if (center != null) center.Recenter();
	}

	public void Drag(Vector2 delta)
	{
		UIRoot root = GetComponentInParent<UIRoot>();
		float k = root != null ? root.pixelSizeAdjustment : 1f;
		MoveRelative(new Vector3(delta.x * k, delta.y * k, 0f));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>The view this object drags; the nearest one above it when unset.</summary>
	public UIScrollView scrollView;

	UIScrollView View
	{
		get
		{
			if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
			return scrollView;
		}
	}

	public void OnPress(bool pressed)
	{
		if (View != null) View.Press(pressed);
	}

	public void OnDrag(Vector2 delta)
	{
		if (View != null) View.Drag(delta);
	}
}

/// <summary>Sits on the scroll view's grid; centres one of its children in the view.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	/// <summary>Centres the active child nearest the middle of the view (run when a drag ends).</summary>
	public void Recenter()
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null) return;
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 d = ToCenter(view, t);
			float dist = d.x * d.x + d.y * d.y;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = t;
			}
		}
		if (best != null) CenterOn(best);
	}

	/// <summary>Moves the view at once so the target is in the middle, then calls onCenter with it.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null || target == null) return;
		view.MoveRelative(ToCenter(view, target));
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}

	/// <summary>How far the view must move to bring the target to the clip centre (in the view's space).</summary>
	static Vector3 ToCenter(UIScrollView view, Transform target)
	{
		Vector3 local = view.transform.InverseTransformPoint(target.position);
		Vector2 clip = view.panel.clipOffset;
		return new Vector3(clip.x - local.x, clip.y - local.y, 0f);
	}
}
