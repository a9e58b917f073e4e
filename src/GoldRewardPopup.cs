/*
 * Shows a gold reward notice built on PopupBase. ShowPopup picks the button layout, stores the
 * callbacks, fills the labels, plays the opening tween and registers with PopupManager's escape
 * handling. Closing goes through PlayTween(false), which hooks ClosePopup onto the first child
 * tween's finish. Confirm, cancel and the back key each run at most one stored callback and then
 * clear both.
 */
using UnityEngine;

/// <summary>
/// Gold reward notice with one centred confirm button or a confirm/cancel pair. The callbacks are
/// cleared after either button is clicked or the back key is pressed.
/// </summary>
public class GoldRewardPopup : PopupBase
{
	public UIEventListener centerConfirmListener;
	public UIEventListener confirmListener;
	public UIEventListener cancleListener;
	private ActionDelegate confirmDelegate;
	private ActionDelegate cancleDelegate;
	public UILabel[] titleLabel;
	public UILabel contentLabel;
	public UILabel rewardLabel;

	protected override void Awake()
	{
		centerConfirmListener.onClick = OnClickConfirm;
		confirmListener.onClick = OnClickConfirm;
		cancleListener.onClick = OnClickCancle;

		base.Awake();
		// Hidden once base.Awake has gathered the tweens; it stays hidden until ShowPopup
		// activates it.
		gameObject.SetActive(false);
	}

	public void ShowPopup(POPUP_BUTTON_TYPE type, string title, string content, int rewardGold, ActionDelegate _confirm = null, ActionDelegate _cancle = null)
	{
		// Any other button type leaves the three button objects as the last show set them.
		switch (type)
		{
			case POPUP_BUTTON_TYPE.CONFIRM:
				centerConfirmListener.gameObject.SetActive(true);
				confirmListener.gameObject.SetActive(false);
				cancleListener.gameObject.SetActive(false);
				break;
			case POPUP_BUTTON_TYPE.TWOBUTTON:
				centerConfirmListener.gameObject.SetActive(false);
				confirmListener.gameObject.SetActive(true);
				cancleListener.gameObject.SetActive(true);
				break;
		}

		// A null argument keeps whatever callback an earlier show left behind. The click handlers
		// and the back key clear them.
		if (_confirm != null)
		{
			confirmDelegate = _confirm;
		}
		if (_cancle != null)
		{
			cancleDelegate = _cancle;
		}

		for (int i=0; i<titleLabel.Length; i++)
		{
			titleLabel[i].text = title;
		}

		if (Localization.Exists(content))
			contentLabel.text = Localization.Get(content,true);
		else
			contentLabel.text = content;

		// Zero and negative amounts both show "0", because the "#,###" format gives an empty
		// string for zero. With comma grouping, 12345 shows as "12,345".
		if (rewardGold > 0)
		{
			rewardLabel.text = rewardGold.ToString("#,###");
		}
		else
		{
			rewardLabel.text = "0";
		}

		base.ShowPopup();

		PopupManager.Instance.AddEscape(this);
	}

	private void OnClickConfirm(GameObject go)
	{
		// The close tween starts first, and the popup is only hidden by ClosePopup once that tween
		// finishes.
		PlayTween(false);

		if (confirmDelegate != null)
		{
			confirmDelegate();
		}

		cancleDelegate = null;
		confirmDelegate = null;

		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

		PopupManager.Instance.DelEscape(this);
	}

	private void OnClickCancle(GameObject go)
	{
		if (cancleDelegate != null)
		{
			cancleDelegate();
		}

		cancleDelegate = null;
		confirmDelegate = null;

		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CANCLE);

		PlayTween(false);

		PopupManager.Instance.DelEscape(this);
	}
	
	/// <summary>
	/// Closing adds ClosePopup to the first child tween's onFinished. Opening clears that list, so
	/// a close hooked by an earlier hide does not fire after the popup reappears.
	/// </summary>
	protected override void PlayTween(bool isFoward, bool isReset = false)
	{
		if (!isFoward)
		{
			if (popupTweens[0] != null)
			{
				EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
			}
		}
		else
		{
			popupTweens[0].onFinished.Clear();
		}

		base.PlayTween(isFoward, isReset);
	}

	protected override void EscFuncion()
	{
		base.EscFuncion();

		// The callback is copied and both fields are cleared before it runs, so a callback that
		// shows the popup again keeps the callbacks it sets.
		ActionDelegate cancle = cancleDelegate;
		cancleDelegate = null;
		confirmDelegate = null;

		if (cancle != null)
		{
			cancle();
		}
	}
}
