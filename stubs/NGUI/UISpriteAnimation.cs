// Stand-in for NGUI's UISpriteAnimation: cycles the UISprite on its object through frame names.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	/// <summary>The sprite names to show in turn (the atlas's frames; none ship, so none by default).</summary>
	public string[] frames = new string[0];
	public int framesPerSecond = 30;
	public bool loop = true;

	int mIndex;
	float mDelta;

	void Update()
	{
		if (frames.Length == 0 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= frames.Length)
			{
				if (!loop)
				{
					enabled = false;
					return;
				}
				mIndex = 0;
			}
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = frames[mIndex];
		}
	}
}
