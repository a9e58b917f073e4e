// What each of the InGame scene's prefabs and parts holds beside the inspector fields: tweens, colliders, arrays and nesting.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneKit
{
    /// <summary>
    /// Runs from Complete for each component; the switch picks by the component's type, and a type
    /// with no case is left untouched.
    /// </summary>
    static partial void CompleteInGame(Component c)
    {
        switch (c)
        {
            case GenerateBackBoard b:
                // The character sprite gets a UISpriteAnimation, and AddPeliconObject gets both a
                // position and an alpha tween.
                b.characterSprite.gameObject.AddComponent<UISpriteAnimation>();
                Tween<TweenPosition>(b.AddPeliconObject);
                Tween<TweenAlpha>(b.AddPeliconObject);
                // SetParent with false keeps the label's local position, rotation and scale, so
                // they now count from the balloon.
                b.guideBalloonLabel.transform.SetParent(b.guideBalloon.transform, false);
                break;
            case DragBoard d:
                // The character rides on a child whose tween carries it to the finger; "Finger" points at the hint cell.
                d.cloneOnDrag = true;
                // The board object gets a collider, a panel and a scale tween of its own.
                d.gameObject.AddComponent<BoxCollider>();
                d.gameObject.AddComponent<UIPanel>();
                Tween<TweenScale>(d.gameObject);
                GameObject cursor = Node("cursor", d.transform);
                Tween<TweenPosition>(cursor);
                d.character.transform.SetParent(cursor.transform, false);
                UISprite finger = Add<UISprite>("Finger", d.transform);
                finger.spriteName = "finger";
                // The finger's position tween lasts one second and loops; the finger starts
                // inactive.
                Tween<TweenPosition>(finger.gameObject, 1f).style = UITweener.Style.Loop;
                finger.gameObject.SetActive(false);
                break;
            case TopUIManager t:
                // Each of the two time bars gets a "foreground" sprite child as its
                // foregroundWidget.
                foreach (UIProgressBar bar in new[] { t.normalTimeProgress, t.infTimeProgress }) bar.foregroundWidget = Add<UISprite>("foreground", bar.transform);
                // Each mode's label and bar move under that mode's object, normalUI or infinityUI,
                // so they go with it.
                t.normalTimeLabel.transform.SetParent(t.normalUI.transform, false);
                t.normalTimeProgress.transform.SetParent(t.normalUI.transform, false);
                t.infTimeLabel.transform.SetParent(t.infinityUI.transform, false);
                t.infTimeProgress.transform.SetParent(t.infinityUI.transform, false);
                // Five labels named round1 to round5 are made for nextItemLabel, since i counts
                // from 0; each label gets an "item" sprite child.
                foreach (UILabel l in Many<UILabel>(t, "nextItemLabel", 5, i => "round" + (i + 1))) Add<UISprite>("item", l.transform);
                // Likewise five sprites, sign1 to sign5, for nextItemSprites.
                Many<UISprite>(t, "nextItemSprites", 5, i => "sign" + (i + 1));
                t.nextSprite.spriteName = "infinity_play_round_next";
                break;
            case ResultPopupManager r:
                Many<StarControll>(r, "starControll", 3);
                // The four result buttons are moved under bottomObj.
                foreach (Component b in new Component[] { r.homeListener, r.reStartListener, r.nextListener, r.storeListener }) b.transform.SetParent(r.bottomObj.transform, false);
                break;
            case InfModResultManager r:
                // The NEW marks show as a sprite; the gold continue button is a UIButton the popup enables.
                Many<StarControll>(r, "starControll", 3);
                foreach (NewEffect n in new[] { r.newRound, r.newScore }) n.gameObject.AddComponent<UISprite>().spriteName = "new";
                r.continueGoldListener.gameObject.AddComponent<UIButton>();
                break;
            case NewEffect n:
                Tween<TweenScale>(n.gameObject);
                // A NewEffect has a scale tween on itself and on a child named "glow".
                Tween<TweenScale>(Node("glow", n.transform));
                break;
            // The preview popup gets two title labels, so Complete's one-label default for popups
            // does not apply to it.
            case PreviewGifPopup p: Many<UILabel>(p, "titleLabel", 2); break;
            case ContinuePopup p:
                p.scrollView.gameObject.AddComponent<BoxCollider>();
                p.ADListener.gameObject.AddComponent<UIButton>();
                Tween<TweenScale>(p.ADListener.gameObject);
                p.GoldListener.gameObject.AddComponent<UIButton>();
                Add<UILabel>("label", p.GoldListener.transform);
                break;
            case PausePopup p:
                p.homeListener.gameObject.AddComponent<UIButton>();
                p.titleListener.gameObject.AddComponent<UIButton>();
                break;
            case ResultEffect r:
                Tween<TweenScale>(r.label.gameObject, 0.5f);
                Add<UIEventListener>("skip", r.transform);
                break;
            // The chained assignment gives both tweeners 0.5 seconds.
            case TargetEffect t: t.scaleTweener.duration = t.posTweener.duration = 0.5f; break;
            case TargetInfo t: t.scaleInfoTweener.duration = 0.3f; break;
            // The effect list starts as a new empty list.
            case TargetEffectManager t: t.targetEffects = new List<TargetEffect>(); break;
        }
    }
}
