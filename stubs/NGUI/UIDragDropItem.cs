// Stand-in for NGUI's UIDragDropItem: press, drag (optionally a clone of the object) and release.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>The object being dragged (the clone when cloneOnDrag), which receives the rest of
	/// the drag: the OnDrag messages and the final OnPress(false). Null when nothing is dragged.</summary>
	public static GameObject draggedObject;

	/// <summary>Drag a copy, made when the drag starts, instead of the object itself.</summary>
	public bool cloneOnDrag;

	protected UIRoot mRoot;
	protected Transform mTrans;

	bool mPressed;
	bool mDragging;
	bool mIsClone;

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	protected virtual void OnEnable()
	{
		mPressed = false;
	}

	protected virtual void OnDisable()
	{
		mPressed = false;
		mDragging = false;
		if (draggedObject == gameObject) draggedObject = null;
	}

	protected virtual void OnApplicationFocus(bool focus)
	{
		if (!focus && mDragging) StopDragging();
	}

	/// <summary>Called on the new copy, with the object it was copied from.</summary>
	protected virtual void OnClone(GameObject original)
	{
		UIDragDropItem item = original.GetComponent<UIDragDropItem>();
		if (item != null && item.mRoot != null) mRoot = item.mRoot;
	}

	/// <summary>A press is recorded; a release ends any drag.</summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			if (!NGUITools.Interactive(this)) return;
			mPressed = true;
			if (mRoot == null) mRoot = GetComponentInParent<UIRoot>();
		}
		else
		{
			mPressed = false;
			if (mDragging) StopDragging();
		}
	}

	/// <summary>The first drag after a press starts dragging; later ones move the dragged object by
	/// delta times the root's pixelSizeAdjustment.</summary>
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mPressed) return;
		if (!mDragging)
		{
			StartDragging();
			if (!mDragging) return;
		}
		float k = mRoot != null ? mRoot.pixelSizeAdjustment : 1f;
		mTrans.localPosition = mTrans.localPosition + new Vector3(delta.x * k, delta.y * k, 0f);
	}

	/// <summary>With cloneOnDrag, copies this object beside itself and hands the press to the copy.</summary>
	public virtual void StartDragging()
	{
		if (mDragging) return;
		if (!cloneOnDrag)
		{
			mDragging = true;
			draggedObject = gameObject;
			return;
		}
		GameObject clone = Instantiate(gameObject);
		Transform t = clone.transform;
		t.parent = transform.parent;
		t.localPosition = transform.localPosition;
		t.localRotation = transform.localRotation;
		t.localScale = transform.localScale;
		UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
		item.cloneOnDrag = false;
		item.mIsClone = true;
		item.mRoot = mRoot != null ? mRoot : item.GetComponentInParent<UIRoot>();
		item.OnClone(gameObject);
		item.mPressed = true;
		item.mDragging = true;
		mPressed = false;
		draggedObject = clone;
	}

	/// <summary>Ends the drag; a dragged copy is destroyed.</summary>
	protected virtual void StopDragging()
	{
		mDragging = false;
		mPressed = false;
		if (draggedObject == gameObject) draggedObject = null;
		if (mIsClone) Destroy(gameObject);
	}
}
