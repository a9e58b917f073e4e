// What each of the game's prefabs holds beside the inspector fields: arrays, tweens, colliders and nesting.
using System;
using UnityEngine;

public static partial class SceneKit
{
    /// <summary>
    /// Keeps an enum's names whose value is 0 or more, leaving out "MAX"; for an enum NONE = -1,
    /// EASY = 0, HARD = 1, MAX this yields EASY and HARD.
    /// </summary>
    static string[] Names<E>() where E : struct, Enum => Array.FindAll(Enum.GetNames(typeof(E)), n => Convert.ToInt32(Enum.Parse<E>(n)) >= 0 && n != "MAX");

    /// <summary>
    /// Partial methods without a body are removed together with their calls, so a scene with no
    /// completer costs nothing.
    /// </summary>
    static partial void CompleteLobby(Component c);
    static partial void CompleteInGame(Component c);
    static partial void CompleteTutorial(Component c);

    /// <summary>
    /// Order matters: the scene completers run first, then the rules for every popup, then the
    /// shared per-type cases.
    /// </summary>
    static void Complete(Component c)
    {
        CompleteLobby(c);
        CompleteInGame(c);
        CompleteTutorial(c);
        // Because CompleteInGame runs first, a popup that already made its title labels, such as
        // PreviewGifPopup with two, keeps them; only an empty titleLabel array gets one label.
        if (c is PopupBase popup)
        {
            // A scale tween is added only when popupTarget has no tweener yet, so an existing one
            // is not doubled.
            if (popup.popupTarget.GetComponent<UITweener>() == null) Tween<TweenScale>(popup.popupTarget);
            popup.backTween.duration = 0.2f;
            // backTween gets 0.2 seconds and starts disabled.
            popup.backTween.enabled = false;
            // A popup's title stands in one label unless its part says otherwise.
            if (popup.GetType().GetField("titleLabel")?.GetValue(popup) is UILabel[] { Length: 0 }) Many<UILabel>(popup, "titleLabel", 1);
        }
        switch (c)
        {
            case UIClickTweenerButton b: Tween<TweenScale>(b.gameObject); break;
            case StarControll s: Tween<TweenScale>(s.checkMark.gameObject); break;
            case UnlockStorePopup u:
                Tween<TweenScale>(u.tweenTarget);
                u.tweenTarget.AddComponent<UISprite>();
                Add<UILabel>("label", u.confirmListener.transform);
                break;
            case CommonPopup p: p.scrollView.gameObject.AddComponent<BoxCollider>(); break;
            case HelpPopup h: Many<UIToggle>(h, "toggle", 2, i => ((HelpPopup.TOGGLE_KIND)i).ToString()); break;
            case DifficultPopup d:
                // The two level toggles take their names from the first two entries of
                // Names<DIFFICULT_LEVEL>().
                Many<UIToggle>(d, "levelButtons", 2, i => Names<DIFFICULT_LEVEL>()[i]);
                Wrap<UIScrollView>(d.grid, "scrollView");
                break;
            case StorePopup s:
                Many<UIToggle>(s, "toggle", 3, i => ((TOGGLE_KIND)i).ToString());
                Wrap<UIScrollView>(s.grid, "scrollView");
                break;
            case BuyStartPopup b:
                Many<UILabel>(b, "stageLabel", 1);
                // One item toggle and one count label per ITEM_KIND value below MAX.
                Many<UIToggle>(b, "itemToggles", (int)ITEM_KIND.MAX, i => ((ITEM_KIND)i).ToString());
                Many<UILabel>(b, "itemCountLabel", (int)ITEM_KIND.MAX);
                Many<StarControll>(b, "stars", 3);
                Many<UILabel>(b, "ADLabels", 3);
                Many<UISprite>(b, "consumeSprite", 2);
                Many<UILabel>(b, "buttonLabels", 2);
                Many<UIToggle>(b, "toggle", 2, i => ((TOGGLE_KIND)i).ToString());
                b.grid.gameObject.AddComponent<UICenterOnChild>();
                Wrap<UIScrollView>(b.grid, "scrollView");
                b.ADEventListener.gameObject.AddComponent<UIButton>();
                break;
            // Seven reward items, day1 to day7.
            case LoginRewardPopup l: Many<LoginRewardItem>(l, "itemList", 7, i => "day" + (i + 1)); break;
            case RewardManager r:
                foreach (GameObject g in new[] { r.objLock, r.objTop, r.objBot }) Tween<TweenScale>(g);
                Tween<TweenPosition>(r.objItem);
                break;
            case DifficultGenerate d:
                // Both labels get a UILocalize.
                foreach (UILabel l in Many<UILabel>(d, "labels", 2)) l.gameObject.AddComponent<UILocalize>();
                break;
            case GoogleButtonsPopup g: Add<UILabel>("label", g.signInButton.transform); break;
            case GenerateStore g: g.buyEventListner.gameObject.AddComponent<UIButton>(); break;
        }
    }
}
