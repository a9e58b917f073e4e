/*
 * Pause menu whose buttons forward to public delegates set by its owner. ShowPopup shows the
 * restart button or the home button depending on GlobalManager.IsInfinty, shows the stage number
 * outside that mode, and registers with escape handling. Resume and exit play the closing tween,
 * and its finish runs ClosePopup, which fires exitDelegate; restart instead hides the popup at
 * once without the tween.
 */
using UnityEngine;

public class PausePopup : PopupBase
{
	public UIEventListener homeListener;
	public UIEventListener restartListener;
	public UIEventListener optionListener;
	public UIEventListener exitListener;
	public UIEventListener reusumeListener;
	public UIEventListener titleListener;
	public UIEventListener helpListener;
	public UILabel stageLabel;
	
	public ButtonDelegate homeDelegate;
	public ButtonDelegate restartDelegate;
	public ButtonDelegate optionDelegate;
	public ButtonDelegate resumeDelegate;
	public ButtonDelegate exitDelegate;
	public ButtonDelegate titleDelegate;

	private UIButton homeButton;
	private UIButton titleButton;
	
	protected override void Awake()
	{
		base.Awake();

		homeListener.onClick = OnClickHome;
		restartListener.onClick = OnClickRestart;
		optionListener.onClick = OnClickOption;
		exitListener.onClick = OnClickExit;
		reusumeListener.onClick = OnClickResume;
		titleListener.onClick = OnClickTitle;
		helpListener.onClick = OnClickHelp;
		homeButton = homeListener.GetComponent<UIButton>();
		titleButton = titleListener.GetComponent<UIButton>();
	}

	public void OnClickHome(GameObject go)
	{
		if (homeDelegate != null)
		{
			homeDelegate();
		}
	}

	public void OnClickRestart(GameObject go)
	{
		// Calls the base ClosePopup to hide at once, which skips this class's override, so
		// exitDelegate does not run. Clearing onFinished drops any ClosePopup that an earlier
		// closing tween hooked.
		base.ClosePopup();

		if (restartDelegate != null)
		{
			restartDelegate();
		}

		PopupManager.Instance.DelEscape(this);
		popupTweens[0].onFinished.Clear();

		GlobalManager.Instance.ReplayCount++;
	}

	public void OnClickOption(GameObject go)
	{
		if (optionDelegate != null)
		{
			optionDelegate();
		}
	}

	public void OnClickResume(GameObject go)
	{
		// Resume fires resumeDelegate now, and exitDelegate later through ClosePopup once the
		// tween finishes.
		PlayTween(false);

		if (resumeDelegate != null)
		{
			resumeDelegate();
		}
	}

	public void OnClickExit(GameObject go)
	{
		PlayTween(false);
	}

	protected override void  ClosePopup()
	{
		base.ClosePopup();

		if (exitDelegate != null)
		{
			exitDelegate();
		}

		PopupManager.Instance.DelEscape(this);
	}

	public override void ShowPopup()
	{
		// Awake normally caches these buttons; the lookup is repeated only if a cached button is
		// still null.
		if (homeButton == null)
		{
			homeButton = homeListener.GetComponent<UIButton>();
		}
		if (titleButton == null)
		{
			titleButton = titleListener.GetComponent<UIButton>();
		}

		if(GlobalManager.Instance.IsInfinty)
		{
			restartListener.gameObject.SetActive(true);
            homeButton.gameObject.SetActive(false);
        }
		else
		{
			restartListener.gameObject.SetActive(false);
			homeButton.gameObject.SetActive(true);
        }
		base.ShowPopup();

		if (!GlobalManager.Instance.IsInfinty)
		{
			// selectStage counts from zero, so index 0 shows "STAGE 1".
			stageLabel.text = string.Format("STAGE {0}", GlobalManager.Instance.selectStage + 1);
		}
		else
		{
			stageLabel.text = string.Empty;
		}
		
		PopupManager.Instance.AddEscape(this);
	}

	public void OnClickTitle(GameObject go)
	{
		if (titleDelegate != null)
		{
			titleDelegate();
		}
	}

	public void OnClickHelp(GameObject go)
	{
		// Help opens on top, and the pause popup stays open underneath.
		if (HelpPopup.Instance != null)
		{
			HelpPopup.Instance.ShowPopup();
		}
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
}
