/*
 * Popup that asks for an account's email and requests a new password. OnEmailAddressChanged stores
 * the typed text and OnSubmit checks it. An invalid address only produces an info popup. A valid
 * one shows a loading popup while the user service runs, and the callback then routes to the
 * result handler. On failure this view stays open so the user can try again. On success it closes
 * and a confirmation is shown.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Web;
using Evolution.Webservice;
using UnityEngine;

namespace Evolution.UI.ViewControllers
{
    public class ForgotPasswordViewController : GenericPopup
    {
        private string _email;
        private ILocalization _localization;

        private IUserService _userService;

        /// <summary>
        /// Resolves localization from the service container and the user service from the
        /// webservice locator. Both are needed by OnSubmit.
        /// </summary>
        private void Awake()
        {
            _localization = ServiceContainer.Instance.GetService<ILocalization>();
            _userService = WebserviceLocator.Instance.GetService<IUserService>();
        }

        /// <summary>
        /// Holds the latest text for OnSubmit. Submitting before any change passes a null _email to
        /// IsValidEmail.
        /// </summary>
        public void OnEmailAddressChanged(String email)
        {
            _email = email;
        }

        public void OnSubmit()
        {
            // No request is sent and this view stays open.
            if (!AccountCreator.IsValidEmail(_email))
            {
                var popupData = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("InvalidMail")},
                    {PopupElements.Description, _localization.GetText("EnterValidMail")},
                    {PopupElements.Yes, _localization.GetText("Ok")}
                };
                var invalidEmailPopup = PopupFactory.Instance.Create(popupData, PopupElements.YesWithTitleAndDesc);
                PopupRequest.Send(PopupPriority.Normal, invalidEmailPopup);
            }
            else
            {
                // The loading popup is queued before the request and killed in the callback before
                // the result is handled.
                var popup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                PopupRequest.Send(PopupPriority.Normal, popup);
                _userService.SendNewPassword(_email, wasSuccessful => {
                    popup.Kill();
                    OnForgotPasswordResponseReceived(wasSuccessful);
                });
            }
        }

        private void OnForgotPasswordResponseReceived(bool wasSuccessful)
        {
            // Failure keeps this view open so the address can be corrected.
            if (!wasSuccessful)
            {
                var popupData = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("EmailNotFoundTitle")},
                    {PopupElements.Description, _localization.GetText("EmailNotFoundDesc")},
                    {PopupElements.Yes, _localization.GetText("Ok")}
                };
                var popup = PopupFactory.Instance.Create(popupData, PopupElements.YesWithTitleAndDesc);
                PopupRequest.Send(PopupPriority.Normal, popup);
            }
            else
            {
                // The view closes before the confirmation popup is queued.
                Kill();
                var popupData = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("EmailSentTitle")},
                    {PopupElements.Description, _localization.GetText("EmailSentDesc")},
                    {PopupElements.Yes, _localization.GetText("Ok")}
                };
                var popup = PopupFactory.Instance.Create(popupData, PopupElements.YesWithTitleAndDesc);
                PopupRequest.Send(PopupPriority.Normal, popup);
            }
        }

        public void KillPopup()
        {
            Kill();
        }
    }
}
