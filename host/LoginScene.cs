// The Login scene: the title screen with LoginControll, its popups and the popups that keep a static instance.
using UnityEngine;

public static class LoginScene
{
    public static void Build()
    {
        Transform root = SceneKit.Add<UIRoot>("UI Root").transform;
        Popups(root);
        GoogleButtonsPopup google = SceneKit.One<GoogleButtonsPopup>(root);
        LoginControll login = SceneKit.Add<LoginControll>("LoginControll", root, l =>
        {
            l.googleRankButton = google.learderButton;
            l.achiveButton = google.achiveButton;
            l.logoutButton = google.signOutButton;
            l.signInButton = google.signInButton;
        });
        SceneKit.Add<UILabel>("label", login.googleLoginButton.transform);
        foreach (Component b in new Component[] { login.googleLoginButton, login.guestLoginButton })
            b.transform.SetParent(login.loginPanel.transform, false);
        foreach (Component b in new Component[] { login.startButton, login.startInfinityButton, login.optionButton, login.storeButton, 
            login.shareButton, login.googleButton, login.NoAdPurchaseButton, login.DailyButton, login.newDailyReward })
            b.transform.SetParent(login.gameButtonPanel.transform, false);
        SceneKit.Tween<TweenAlpha>(login.gameButtonPanel.gameObject);
    }

    /// <summary>The popups that set a static instance in Awake and hide themselves, which every menu scene holds.</summary>
    public static void Popups(Transform root)
    {
        SceneKit.One<CommonPopup>(root);
        SceneKit.One<CheckBoxPopup>(root);
        SceneKit.One<NoAdPurchasePopup>(root);
        SceneKit.One<UnlockStorePopup>(root);
        SceneKit.One<HelpPopup>(root);
    }
}
