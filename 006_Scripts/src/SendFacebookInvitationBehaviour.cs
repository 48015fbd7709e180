/*
 * Sends a Facebook app invite on click, logging the player in first if needed. Awake hides the
 * button unless the stored authorization method is 1; a missing value reads as -1 and hides it.
 * After a login, the invite is sent only if no error occurred and the SDK reports a logged-in
 * state. A cancelled login does nothing.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Facebook.Unity;
using UnityEngine;

public class SendFacebookInvitationBehaviour : MonoBehaviour, IClickable
{
    public string AppLink;
    public string ImageUrl;

    private void Awake()
    {
        gameObject.SetActive(PlayerPrefs.GetInt("AuthorizationMethod", -1) == 1);
    }

    /// <summary>
    /// AppLink must hold a valid absolute URI, because the Uri constructor throws otherwise.
    /// </summary>
    private Uri GetAppLink()
    {
        return new Uri(AppLink);
    }

    private Uri GetAppImg()
    {
        // An empty or missing image URL becomes null, so the invite is sent without an image.
        return string.IsNullOrEmpty(ImageUrl) ? null : new Uri(ImageUrl);
    }

    public void OnClick()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new[] { "email" };
            FB.LogInWithReadPermissions(perms, OnFacebookLoginResult);
        }
        else
        {
            FB.Mobile.AppInvite(GetAppLink(), GetAppImg(), OnAppInviteResult);
        }
    }

    private void OnFacebookLoginResult(ILoginResult result)
    {
        if (result.Cancelled)
        {
            return;
        }
        ILocalization localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        if (result.Error != null)
        {
            Debug.Log("Facebook login failed with error: " + result.Error);
            // The SDK's raw error text is shown as the popup message.
            var loginFailedModel = new System.Collections.Generic.Dictionary<PopupElements, string>
            {
                {PopupElements.Title, localization.GetText("LoginFailed")},
                {PopupElements.Message, result.Error},
                {PopupElements.PrimaryButton, localization.GetText("Ok")}
            };
            IPopup loginFailed = MonoSingleton<PopupFactory>.Instance.Create(loginFailedModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton);
            PopupRequest.Send(PopupPriority.Medium, loginFailed, false);
        }
        else if (FB.IsLoggedIn)
        {
            FB.Mobile.AppInvite(GetAppLink(), GetAppImg(), OnAppInviteResult);
        }
    }

    /// <summary>
    /// The result is only logged; the player sees no popup either way.
    /// </summary>
    private void OnAppInviteResult(IAppInviteResult result)
    {
        if (result.Error == null)
        {
            Debug.Log("Successfully sent app invitation");
        }
        else
        {
            Debug.LogError("App Invitation failed: " + result.Error);
        }
    }
}
