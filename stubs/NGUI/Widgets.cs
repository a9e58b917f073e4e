// Stand-in for NGUI's widgets and containers: UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIPanel, UIRoot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>Snaps the widget to whole pixels (no atlas ships, so sizes stay as set).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Flip flip = Flip.Nothing;
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	/// <summary>Offset of the clip region; a scroll view moves it opposite to its own movement.</summary>
	public Vector2 clipOffset;
	/// <summary>Height of the clip region.</summary>
	public float height;
}

public class UIRoot : MonoBehaviour
{
	/// <summary>Converts screen pixels to UI units; 1 when the UI is laid out at screen size.</summary>
	public float pixelSizeAdjustment = 1f;
}
