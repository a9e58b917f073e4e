/*
 * Explains one item kind and offers a "don't show again" check box, saved in PlayerPrefs under a
 * key the caller gives. ShowPopup returns early when that key holds "True", so then no callbacks
 * are stored and nothing is shown. Otherwise it sets the item sprite and texts, shows the popup
 * and registers with escape handling. Confirm and cancel run their callback, clear both, and start
 * the closing tween, whose finish runs ClosePopup.
 */
using UnityEngine;

public class ItemGuidePopup : PopupBase
{
	public UIEventListener confirmListener;
	public UIEventListener cancleListener;
	private ActionDelegate confirmDelegate;
	private ActionDelegate cancleDelegate;
	public UILabel[] titleLabel;
	public UILabel contentLabel;
	public UILabel subTitleLabel;
	public UIToggle checkBox;
	public UISprite itemSprite;

	private string toggleKey;

	protected override void Awake()
	{
		confirmListener.onClick = OnClickConfirm;
		cancleListener.onClick = OnClickCancle;

		base.Awake();

		gameObject.SetActive(false);

		EventDelegate.Add (checkBox.onChange, OnChangeValue);
	}

	public void ShowPopup(string title, ITEM_KIND kind, string CheckKey, ActionDelegate _confirm = null, ActionDelegate _cancle = null)
	{
		// A missing key defaults to "False", so the guide appears the first time. Saved values
		// come from bool.ToString, which gives "True" or "False".
		if (PlayerPrefs.GetString(CheckKey, "False").Equals("True"))
		{
			return;
		}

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

		string subTitle = string.Empty;
		string content = string.Empty;

		// An item kind not listed here leaves the sprite unchanged and both texts empty, which
		// hides the subtitle.
		switch (kind)
		{
			case ITEM_KIND.HINT_ITEM:
				{
					itemSprite.spriteName = "item_hint";
					subTitle = Localization.Get("UI_Item_Name_0");
					content = Localization.Get("UI_Popup_Item_Guide_Hint");
				}
				break;
			case ITEM_KIND.ADD_BOARD_COUNT:
				{
					itemSprite.spriteName = "item_return";
					subTitle = Localization.Get("UI_Item_Name_2");
					content = Localization.Get("UI_Popup_Item_Guide_Add_Board");
				}
				break;
			case ITEM_KIND.ADD_TIME:
				{
					itemSprite.spriteName = "item_time_add";
					subTitle = Localization.Get("UI_Item_Name_1");
					content = Localization.Get("UI_Popup_Item_Guide_Add_Time");
				}
				break;
		}

		itemSprite.MakePixelPerfect();

		if (subTitle.Length > 0)
		{
			subTitleLabel.gameObject.SetActive(true);
			subTitleLabel.text = subTitle;
		}
		else
		{
			subTitleLabel.gameObject.SetActive(false);
		}

		contentLabel.text = content;

		base.ShowPopup();

		// toggleKey is set before the check box is reset, so any change handler that the reset
		// triggers writes under this showing's key. The box starts unticked at every showing.
		toggleKey = CheckKey;
		checkBox.Set(false, true);
		PopupManager.Instance.AddEscape(this);
	}

	private void OnClickConfirm(GameObject go)
	{
		if (confirmDelegate != null)
		{
			confirmDelegate();
		}

		cancleDelegate = null;
		confirmDelegate = null;

		SoundManager.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CONFIRM);

		PlayTween(false);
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
	}
	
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

	public void OnChangeValue()
	{
		// UIToggle.current is the toggle raising onChange, here the check box. Its state is saved
		// as "True" or "False" under the key from the last ShowPopup.
		PlayerPrefs.SetString(toggleKey, UIToggle.current.value.ToString());
	}

	protected override void ClosePopup()
	{
		base.ClosePopup();

		PopupManager.Instance.DelEscape(this);
	}
}
