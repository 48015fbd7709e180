/*
 * Popup that requests a new password for an email address. OnEmailAddressChanged keeps the latest
 * input. OnSubmit validates it locally; an invalid address gets an invalid-mail popup without
 * contacting the server. A valid one shows a loading popup and calls the user service, and the
 * reply kills that popup and reports the outcome. Services are fetched in Awake, so the handlers
 * depend on it having run.
 */
using System.Collections.Generic;
using Assets.Scripts.Misc;
using Evolution;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

public class ForgotPasswordViewController : GenericPopup
{
    /// <summary>
    /// Starts empty and holds whatever the input field last reported. It changes only on the next
    /// change event.
    /// </summary>
    private string _email = string.Empty;
    private ILocalization _localization;
    private IUserService _userService;

    private void Awake()
    {
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
        _userService = WebserviceLocator.Instance.GetService<IUserService>();
    }

    /// <summary>
    /// Bound to the input field's change event.
    /// </summary>
    public void OnEmailAddressChanged(string email)
    {
        _email = email;
    }

    /// <summary>
    /// Validation happens entirely on the client, so invalid addresses never reach SendNewPassword.
    /// </summary>
    public void OnSubmit()
    {
        if (!AccountCreator.IsValidEmail(_email))
        {
            var dictionary = new Dictionary<PopupElements, string>
            {
                {PopupElements.HEADER, _localization.GetText("InvalidMail")},
                {PopupElements.BODY, _localization.GetText("EnterValidMail")},
                {PopupElements.BUTTON1, _localization.GetText("Ok")}
            };
            var popup = PopupFactory.Instance.Create(dictionary, PopupElements.Default);
            PopupRequest.Send(PopupPriority.Medium, popup);
        }
        else
        {
            var loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.Medium, loadingPopup);

            _userService.SendNewPassword(_email, wasSuccessful =>
            {
                loadingPopup.Kill();
                OnForgotPasswordResponseReceived(wasSuccessful);
            });
        }
    }

    /// <summary>
    /// On failure this popup stays open so the address can be corrected and sent again. On success
    /// it kills itself first and then shows the confirmation. Both outcomes queue an info popup at
    /// medium priority.
    /// </summary>
    private void OnForgotPasswordResponseReceived(bool wasSuccessful)
    {
        if (!wasSuccessful)
        {
            var dictionary = new Dictionary<PopupElements, string>
            {
                {PopupElements.HEADER, _localization.GetText("EmailNotFoundTitle")},
                {PopupElements.BODY, _localization.GetText("EmailNotFoundDesc")},
                {PopupElements.BUTTON1, _localization.GetText("Ok")}
            };
            var popup = PopupFactory.Instance.Create(dictionary, PopupElements.Default);
            PopupRequest.Send(PopupPriority.Medium, popup);
        }
        else
        {
            Kill();
            var dictionary = new Dictionary<PopupElements, string>
            {
                {PopupElements.HEADER, _localization.GetText("EmailSentTitle")},
                {PopupElements.BODY, _localization.GetText("EmailSentDesc")},
                {PopupElements.BUTTON1, _localization.GetText("Ok")}
            };
            var popup = PopupFactory.Instance.Create(dictionary, PopupElements.Default);
            PopupRequest.Send(PopupPriority.Medium, popup);
        }
    }
}
