/*
 * Flies a character sprite from a start point to an end point while shrinking it from 1.5 times
 * its scale. Calls go SetCharacter, SetEndPos and SetScale, then movePosition; when the scale
 * tween finishes, PlayParticle plays the particle and sound, runs endAction and hides the object
 * half a second later.
 */
using UnityEngine;

public class TargetEffect : MonoBehaviour
{
    public UISprite charSpirte;
    public TweenScale scaleTweener;
    public TweenPosition posTweener;

    public ParticleSystem particle;

    public ActionDelegate endAction;

    private readonly float maxSize = 1.5f;

    public void SetCharacter(string name)
    {
        charSpirte.spriteName = name;
    }

    public void SetEndPos(Vector3 end)
    {
        posTweener.to = end;
    }

    public void SetScale(float scale)
    {
        // For scale 0.8 the tween starts at 1.2 and the object rests at 0.8.
        scaleTweener.from = new Vector3(scale * maxSize, scale * maxSize, 1.0f);
        transform.localScale = new Vector3(scale, scale, 1.0f);
        scaleTweener.AddOnFinished(PlayParticle);
    }

    public void PlayTween(bool isForward)
    {
        scaleTweener.Play(isForward);
        scaleTweener.ResetToBeginning();
    }

    public void movePosition(Vector3 start)
    {
        gameObject.SetActive(true);
        posTweener.from = start;
        posTweener.PlayForward();
        posTweener.ResetToBeginning();
        scaleTweener.PlayForward();
        scaleTweener.ResetToBeginning();
    }
    
    private void disableObject()
    {
        gameObject.SetActive(false);
    }

    private void PlayParticle()
    {
        particle.Play();
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.EFFECT_TARGET_END);
        
        if (endAction != null)
            endAction.Invoke();
        
        // Invoke by method name hides the object after 0.5 seconds, leaving the particle time to
        // play.
        Invoke("disableObject", 0.5f);
    }

    public void SetEndAction(ActionDelegate action)
    {
        endAction = action;
    }
}
