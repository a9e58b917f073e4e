/*
 * Sets background music and effect volumes through two sliders, and offers a close button plus
 * optional tutorial and help buttons. Each slider change sends the volume to SoundManager and
 * stores it in PlayerPrefs, and releasing the effect slider plays a sample sound. ShowPopup
 * registers the popup with PopupManager's escape list. The close button starts the closing tween,
 * whose end calls ClosePopup, and that removes the popup from the list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionPopup : PopupBase
{
    public UISlider bgmSlilder;
    public UISlider effectSlider;

    public UIEventListener eventListener;

    public UIEventListener tutorailEvent;
    public UIEventListener helpEvent;


	// Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        EventDelegate.Add(bgmSlilder.onChange, SetBgmVolume);
        EventDelegate.Add(effectSlider.onChange, SetEffectVolume);

        effectSlider.onDragFinished = TestEffectSound;
                
        eventListener.onClick = CloseOptionPopup;

        // The tutorial and help buttons are optional, and a missing one is simply not wired.
        if(tutorailEvent != null)
        {
            tutorailEvent.onClick = OnClickTutorial;
        }

        if(helpEvent != null)
        {
            helpEvent.onClick = OnClickHelp;
        }

        // The saved volumes are loaded after the handlers are added, so a change notification from
        // these assignments sends them to SoundManager. A missing key gives 1.0.
        bgmSlilder.value = PlayerPrefs.GetFloat("BGM_VOLUME", 1.0f);
        effectSlider.value = PlayerPrefs.GetFloat("EFFECT_VOLUME", 1.0f);
    }

    private void OnClickTutorial(GameObject go)
    {
        // Records the active scene's name in GlobalManager before the tutorial scene replaces it.
        Singleton<GlobalManager>.Instance.getCurrSeceneName = SceneManager.GetActiveScene().name;

        SceneManager.LoadScene("TestTutorial");
    }

    private void OnClickHelp(GameObject go)
    {
        // Nothing happens when no HelpPopup instance exists.
        if (HelpPopup.Instance != null)
        {
            HelpPopup.Instance.ShowPopup();
        }
    }

    public override void ShowPopup()
	{
		base.ShowPopup();

        Singleton<PopupManager>.Instance.AddEscape(this);
	}

    public void SetBgmVolume()
    {
        Singleton<SoundManager>.Instance.SetVolumeBGM(bgmSlilder.value);        
        PlayerPrefs.SetFloat("BGM_VOLUME", bgmSlilder.value);
    }

    public void TestEffectSound()
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.SUMMON);
    }

    public void SetEffectVolume()
    {
        Singleton<SoundManager>.Instance.SetVolumeEffect(effectSlider.value);        
        PlayerPrefs.SetFloat("EFFECT_VOLUME", effectSlider.value);
    }

    protected override void PlayTween(bool isFoward, bool isReset = false)
    {
        if (isFoward == false)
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

    /// <summary>
    /// Only starts the tween; leaving the escape list happens later, in ClosePopup.
    /// </summary>
    void CloseOptionPopup(GameObject go)
    {
        PlayTween(false);
    }

    /// <summary>
    /// The setters are called directly after the values are assigned, so the volumes are applied
    /// and saved whether or not the sliders report a change.
    /// </summary>
    public void SetVolume(float bgm,float effect)
    {
        bgmSlilder.value = bgm;
        effectSlider.value = effect;

        SetBgmVolume();
        SetEffectVolume();
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();

        Singleton<PopupManager>.Instance.DelEscape(this);
    }

    
}
