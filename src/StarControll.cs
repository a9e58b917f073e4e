/*
 * Controls one result star: EnableStar toggles its check mark, and StartStarAni replays the check
 * mark's tweens with a star sound timed 0.2 seconds before the first tween ends.
 */
using UnityEngine;

public class StarControll : MonoBehaviour
{
	public UISprite checkMark;

	private UITweener[] tweens;

	void Awake()
	{
		tweens = checkMark.GetComponents<UITweener>();
	}

	public void EnableStar(bool isEnable)
	{
		checkMark.enabled = isEnable;
	}

	public void StartStarAni()
	{
		if(tweens != null)
		{
			foreach(UITweener tween in tweens)
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}

			Invoke("StarSound", (tweens[0].duration - 0.2f));
		}
	}

	private void StarSound()
	{
		Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.STAR_EFFECT);
	}

	public void SetFinish()
	{
		Invoke("SharePopup", 0.5f);
	}

	private void SharePopup()
	{
	}
}
