/*
 * Help panel with two tabs, reached through the static Instance that Awake sets. The toggles
 * switch which help object is visible and reset the scroll bar. The cancel button or back key
 * plays the closing tween, whose finish runs ClosePopup; that removes the popup from escape
 * handling and fires CloseAction once.
 */
using UnityEngine;

public class HelpPopup : PopupBase
{
	public enum TOGGLE_KIND
	{
		NONE = -1,
		RULE,
		INGAME,
	}
	public static HelpPopup Instance;
	public UIToggle[] toggle;
	public GameObject IngameHelp;
	public GameObject RuleHelp;
	public UIEventListener cancelEventListener;
	public UIScrollView scrollView;
	public ActionDelegate CloseAction;

	protected override void Awake()
	{
		base.Awake();

		Instance = this;
		cancelEventListener.onClick = CloseHelpPopup;

		for (int i=0; i<toggle.Length; i++)
		{
			EventDelegate.Add(toggle[i].onChange, OnChangeValue);
		}

		gameObject.SetActive(false);
	}

	public override void ShowPopup()
	{
		base.ShowPopup();

		PopupManager.Instance.AddEscape(this);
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

	private void CloseHelpPopup(GameObject go)
	{
		PlayTween(false);
	}

	protected override void ClosePopup()
	{
		base.ClosePopup();

		PopupManager.Instance.DelEscape(this);

		if (CloseAction != null)
		{
			// CloseAction runs once and is then cleared, so the next close fires it only if it is
			// set again.
			CloseAction();
			CloseAction = null;
		}
	}

	void OnChangeValue()
	{
		UIToggle active_toggle = UIToggle.current;

		if (active_toggle == null)
		{
			return;
		}

		// Only the toggle being switched on acts, so changing tabs runs the switch once and not
		// again for the toggle turning off.
		if (!active_toggle.value)
		{
			return;
		}

		// Toggle object names must parse as RULE or INGAME. Any other kind leaves both help
		// objects as they are but still resets the scroll.
		TOGGLE_KIND kind = CommonUtil.EnumParse<TOGGLE_KIND>(active_toggle.name);

		switch (kind)
		{
			case TOGGLE_KIND.RULE:
				{
					RuleHelp.SetActive(true);
					IngameHelp.SetActive(false);
				}
				break;
			case TOGGLE_KIND.INGAME:
				{
					RuleHelp.SetActive(false);
					IngameHelp.SetActive(true);
				}
				break;
		}
		scrollView.verticalScrollBar.value = 0;

	}
}
