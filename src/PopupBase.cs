/*
 * Base for the popups. Awake gathers every UITweener under popupTarget, ShowPopup activates the
 * object and plays the back tween and all child tweens forward from their start, and closing or
 * the back key plays them in reverse. Subclasses hook the actual hide onto the end of the reverse
 * play.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	public UITweener backTween;
	public GameObject popupTarget;

	protected UITweener[] popupTweens;

	protected virtual void Awake()
	{
		popupTweens = popupTarget.GetComponentsInChildren<UITweener>();
		transform.localPosition = Vector3.zero;
	}

	public virtual void ShowPopup()
	{
		OnEnablePopup(true);
		PlayTween(true, true);
		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.POPUP_SOUND);
	}

	public void OnEnablePopup(bool isEnable)
	{
		gameObject.SetActive(isEnable);
	}

	public bool isEnable
	{
		get{ return gameObject.activeSelf; }
	}

	protected virtual void ClosePopup()
	{
		OnEnablePopup(false);
	}

	protected virtual void PlayTween(bool isFoward, bool isReset = false)
	{
		backTween.Play(isFoward);
		// With isReset, each tween is rewound after Play, so showing always starts from the
		// tween's beginning.
		if(isReset) backTween.ResetToBeginning();

		foreach(UITweener tween in popupTweens)
		{
			tween.enabled = false;
			tween.Play(isFoward);
			if (isReset)
			{
				tween.ResetToBeginning();
			}
		}
	}

	/// <summary>
	/// Public entry that forwards to the overridable EscFuncion.
	/// </summary>
	public void Esc()
	{
		EscFuncion();
	}

	protected virtual void EscFuncion()
	{
		PlayTween(false);
	}
}
