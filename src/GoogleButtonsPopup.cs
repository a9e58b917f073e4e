/*
 * Shows a popup of game-service buttons. ShowPopup enables or disables the achievement and
 * leaderboard buttons, registers with PopupManager's escape handling, and shows sign-in or
 * sign-out according to Social.localUser.authenticated. The background button routes through
 * EscFuncion, which unregisters the popup. The reverse tween's finish then calls ClosePopup, which
 * deactivates the object.
 */
using UnityEngine;

public class GoogleButtonsPopup : PopupBase {
    public UIButton bgButton;
    public UIClickTweenerButton achiveButton;
    public UIClickTweenerButton learderButton;
    public UIClickTweenerButton signOutButton;
    public UIClickTweenerButton signInButton;
    public UISprite pgsIcon;

    /// <summary>
    /// Fills popupTweens from popupTarget itself and does not call base.Awake.
    /// </summary>
    protected override void Awake() {
        popupTweens = popupTarget.GetComponents<UITweener>();
        transform.localPosition = Vector3.zero;

        EventDelegate.Add(bgButton.onClick, EscFuncion);
        UILabel label = signInButton.GetComponentInChildren<UILabel>();
        label.text = "Connect";
        // Places the label 25 units right of the button's centre while pgsIcon is shown.
        label.transform.localPosition = new Vector3(25f, 0f, 0f);
        pgsIcon.enabled = true;
    }

    protected override void ClosePopup() {
        base.ClosePopup();

        gameObject.SetActive(false);
    }

    public void ShowPopup(bool enableButton = true) {
        achiveButton.isEnabled = enableButton;
        learderButton.isEnabled = enableButton;

        base.ShowPopup();

        // Paired with DelEscape in EscFuncion, so each ShowPopup should be matched by one
        // EscFuncion.
        PopupManager.Instance.AddEscape(this);

        if (Social.localUser.authenticated) {
            signInButton.gameObject.SetActive(false);
            signOutButton.gameObject.SetActive(true);
        }
        else {
            signInButton.gameObject.SetActive(true);
            signOutButton.gameObject.SetActive(false);
        }
    }

    protected override void EscFuncion() {
        base.EscFuncion();

        PopupManager.Instance.DelEscape(this);
    }

    protected override void PlayTween(bool isFoward, bool isReset = false) {
        if (!isFoward) {
            if (popupTweens[0] != null) {
                EventDelegate.Add(popupTweens[0].onFinished, ClosePopup);
            }
        }
        else {
            popupTweens[0].onFinished.Clear();
        }

        base.PlayTween(isFoward, isReset);
    }
    
    /// <summary>
    /// Enables both buttons and swaps to sign-out only when the user is authenticated; otherwise
    /// the popup is left unchanged.
    /// </summary>
    public void ActiveGoogleButton() {
        if (Social.localUser.authenticated) {
            achiveButton.isEnabled =true;
            learderButton.isEnabled = true;
            signInButton.gameObject.SetActive(false);
            signOutButton.gameObject.SetActive(true);
        }
    }
}
