/*
 * Rewinds and replays forward every NGUI tweener on this object each time it is enabled, so
 * reopened UI animates again.
 */
using UnityEngine;

public class ResetTween : MonoBehaviour
{
    UITweener[] tweens;

    void Awake()
    {
        tweens = GetComponents<UITweener>();
    }
    void OnEnable()
    {
        foreach(UITweener tween in tweens)
        {
            tween.enabled = true;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
