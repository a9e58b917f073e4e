/*
 * NGUI button that also drives every UITweener on its own object: pressing plays them forward, and
 * releasing, clicking or dragging out plays them back, before the base button handling runs.
 */
using UnityEngine;

public class UIClickTweenerButton : UIButton
{
    private UITweener[] tweeners;

    protected override void OnInit()
    {
        base.OnInit();

        // Tweeners are collected once here, so any added to the object later are not driven.
        tweeners = GetComponents<UITweener>();
    }

    protected override void OnPress(bool isPressed)
    {
        foreach (UITweener item in tweeners)
        {
            // Play(isPressed) runs the tweens forward on press and back on release.
            item.Play(isPressed);
        }
        base.OnPress(isPressed);
    }

    protected void OnRelease()
    {
        foreach (UITweener item in tweeners)
        {
            item.Play(false);
        }
    }

    protected override void OnClick()
    {
        foreach (UITweener item in tweeners)
        {
            item.Play(false);
        }
        base.OnClick();
    }

    protected override void OnDragOut()
    {
        foreach (UITweener item in tweeners)
        {
            item.Play(false);
        }
        base.OnDragOut();
    }
}
