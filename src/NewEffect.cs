/*
 * Collects child tweens and particles on Awake and hides itself; PlayEffect reactivates the object
 * and restarts all of them, and the first tween's finish plays the effect sound.
 */
using UnityEngine;

public class NewEffect : MonoBehaviour
{
    private UITweener[] tweeners;
    private ParticleSystem[] particle;

    private void Awake()
    {
        tweeners = gameObject.GetComponentsInChildren<UITweener>();
        particle = gameObject.GetComponentsInChildren<ParticleSystem>();
        
        // Guards the lookup so an effect without tweens still works.
        if(tweeners.Length > 0)
            tweeners[0].AddOnFinished(effectSound);

        gameObject.SetActive(false);
    }
    
    public void PlayEffect()
    {
        gameObject.SetActive(true);

        foreach (UITweener tw in tweeners)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }

        foreach (ParticleSystem ps in particle)
        {
            ps.Stop();
            ps.Play();
        }
    }

    public void OffEffect()
    {
        gameObject.SetActive(false);
    }

    void effectSound()
    {
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.NEW_EFFECT);
    }

    public void SetFinish()
    {
        // Expects at least two child tweens; the second one's finish gets the extra callback.
        tweeners[1].AddOnFinished(SharePopup);
    }

    private void SharePopup()
    {
    }
}
