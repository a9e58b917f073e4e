// What the tutorial's parts hold beside the inspector fields: the speech bubbles, the spotlight's arrows and finger.
using System;
using UnityEngine;

public static partial class SceneKit
{
    static partial void CompleteTutorial(Component c)
    {
        switch (c)
        {
            // Both arrays are indexed by their enum: the bubbles by SPEACH_POSITION, the arrows by ARROW_DIRECTION.
            case SpeachManager m: Many<Speach>(m, "speachs", 2, i => Names<SPEACH_POSITION>()[i]); break;
            case Speach s: s.charSpr.transform.SetParent(s.CharObj.transform, false); break;
            case SpotMng s:
                s.arrowArray = Array.ConvertAll(Names<ARROW_DIRECTION>(), n =>
                {
                    UISprite arrow = Add<UISprite>(n, s.transform);
                    arrow.spriteName = "arrow";
                    arrow.gameObject.SetActive(false);
                    return arrow.gameObject;
                });
                s.tweenPosition.gameObject.name = "finger";
                s.tweenPosition.gameObject.AddComponent<UISprite>().spriteName = "finger";
                s.tweenPosition.duration = 1f;
                s.tweenPosition.style = UITweener.Style.Loop;
                break;
        }
    }
}
