/*
 * Plays music and sound effects through three AudioSources added to this object: looping
 * background music, one-shot effects, and a looping reward gauge sound. PlayBGM and
 * PlayEffectSound map an enum value to a clip name and load that clip from Resources on every
 * call, under Sound/BGM and Sound respectively. Each volume and mute call affects only the music
 * or effect source it names.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{ 
    AudioSource BGMSource;
    AudioSource EffectSource;
    AudioSource GageSource;

    protected override void Awake()
    {
        base.Awake();

        // A source is added only while its field is still empty, so each role gets a single
        // AudioSource created here.
        if (BGMSource == null)
            BGMSource = gameObject.AddComponent<AudioSource>();
        if (EffectSource == null)
            EffectSource = gameObject.AddComponent<AudioSource>();
        if (GageSource == null)
            GageSource = gameObject.AddComponent<AudioSource>();

        // Looping is set per role: music and the gauge sound repeat, while effects play once.
        BGMSource.loop = true;
        EffectSource.loop = false;
        GageSource.loop = true;
    }

    public void PlayBGM(BGM_SOUND_TYPE type)
    {
        string soundname = string.Empty;

        switch (type)
        {
            case BGM_SOUND_TYPE.STAGE_CLEAR:
                soundname = "BGM_StageClear";
                break;
            case BGM_SOUND_TYPE.STAGE_FAIL:
                soundname = "BGM_StageFail";
                break;
            case BGM_SOUND_TYPE.STAGE_PLAY:
                soundname = "BGM_Play";
                break;
            case BGM_SOUND_TYPE.STAGE_SELECT:
                soundname = "BGM_StageSelect";
                break;
            case BGM_SOUND_TYPE.TITLE:
                soundname = "BGM_Title";
                break;
            case BGM_SOUND_TYPE.STAGE_PLAY_CHANLLENGE:
                soundname = "BGM_Play_Challenge";
                break;
        }

        // The cast yields null when the asset is missing or is not an AudioClip.
        BGMSource.clip = Resources.Load(string.Format("Sound/BGM/{0}", soundname)) as AudioClip;
        BGMSource.loop = true;
        BGMSource.Play();
    }

    public void StopBGM()
    {
        BGMSource.Stop();
    }

    public void SetVolumeBGM(float volume)
    {
        // AudioSource volume runs from 0 to 1.
        BGMSource.volume = volume;
    }

    public void SetVolumeEffect(float volume)
    {
        EffectSource.volume = volume;
    }

    public void MuteBGM()
    {
        // Mute stays on after this, and PlayBGM changes only the clip, so later music stays muted
        // too.
        BGMSource.mute = true;
    }

    public void MuteEffectSound()
    {
        EffectSource.mute = true;
    }

    public bool GetMuteEffectSound()
    {
        return EffectSource.mute;
    }

    public void PlayEffectSound(EFFECT_SOUND_TYPE type)
    {
        string soundname = string.Empty;

        switch (type)
        {
            case EFFECT_SOUND_TYPE.CLEAR:
                soundname = "points_ticker_bonus_score_reward_jingle_03";
                break;
            case EFFECT_SOUND_TYPE.CLEAR2:
                soundname = "explosion_deep_low_1";
                break;
            case EFFECT_SOUND_TYPE.SUMMON:
                soundname = "whoosh_magic_spell_01";
                break;
            case EFFECT_SOUND_TYPE.COMBO:
                soundname = "collect_item_14";
                break;
            case EFFECT_SOUND_TYPE.BOARD_CLICK:
                soundname = "Bubble Button 4";
                break;
            case EFFECT_SOUND_TYPE.STAR_EFFECT:
                soundname = "Swish 3";
                break;
            case EFFECT_SOUND_TYPE.CANCLE:
                soundname = "Cancel Button 17";
                break;
            case EFFECT_SOUND_TYPE.CONFIRM:
                // CONFIRM plays the same clip as CANCLE.
                soundname = "Cancel Button 17";
                break;
            case EFFECT_SOUND_TYPE.POPUP_SOUND:
                soundname = "Slide Button 4";
                break;
            case EFFECT_SOUND_TYPE.CLICK:
                soundname = "Click Button 10";
                break;
            case EFFECT_SOUND_TYPE.GET_ITEM:
                soundname = "Event 3";
                break;
            case EFFECT_SOUND_TYPE.REWARD_GAGE:
                // The same clip that PlayGageUp loops, played a single time here.
                soundname = "RewardGage";
                break;
            case EFFECT_SOUND_TYPE.REWARD_POP:
                soundname = "RewardPop";
                break;
            case EFFECT_SOUND_TYPE.REWARD_ITEM:
                soundname = "RewardAdd";
                break;
            case EFFECT_SOUND_TYPE.NEW_EFFECT:
                soundname = "Hit 3";
                break;
            case EFFECT_SOUND_TYPE.DRAG_ON:
                soundname = "Bubble Button 3";
                break;
            case EFFECT_SOUND_TYPE.CHANGE:
                soundname = "ui_menu_button_beep_25";
                break;
            case EFFECT_SOUND_TYPE.EFFECT_TARGET:
                soundname = "Right 5";
                break;
            case EFFECT_SOUND_TYPE.EFFECT_TARGET_END:
                soundname = "Click";
                break;
        }

        // PlayOneShot lets overlapping effects play together on one source without cutting each
        // other off, and the effect source's volume and mute apply to all of them.
        EffectSource.PlayOneShot(Resources.Load(string.Format("Sound/{0}", soundname)) as AudioClip);
    }

    public void PlayGageUp()
    {
        // A separate looping source lets the gauge sound run alongside music and effects until
        // StopGageUp.
        GageSource.clip = Resources.Load(string.Format("Sound/{0}", "RewardGage")) as AudioClip;
        GageSource.Play();
        GageSource.loop = true;
    }

    public void StopGageUp()
    {
        GageSource.Stop();
    }
}
