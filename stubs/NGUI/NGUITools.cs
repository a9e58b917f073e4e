// Stand-in for NGUI's NGUITools: adding children, and the collider test that decides whether an object takes input.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with a reset local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>NGUI only reaches objects whose collider is on; a disabled UIButton counts as off too.</summary>
	internal static bool Interactive(Component c)
	{
		BoxCollider col = c.GetComponent<BoxCollider>();
		if (col != null && !col.enabled) return false;
		UIButton button = c.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}
}
