/*
 * Handles the login screen: it mirrors the email and password fields every frame, validates them
 * locally and logs in through the webservice user authorization service. The response becomes
 * either a command or an error popup. The Facebook path hands a callback to a command looked up by
 * name and reuses the same response handling. A flag set before that call decides whether a
 * missing player leads to the Facebook follow-up command or to the usual error. The login method
 * used is stored in PlayerPrefs, and a successful login also stores the Email field.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Web;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Validation = Evolution.Web.Validation;

namespace Evolution.UI.ViewControllers
{
    public class LoginViewController : MonoBehaviour {


        private ILocalization _localization;
        /// <summary>
        /// Set by LoginWithFacebookClicked and cleared by the next standard submit or by the
        /// PlayerCouldNotBeFound handling that consumes it.
        /// </summary>
        private bool _tryingFacebookLogin = false;

        [HideInInspector] public string Email;
        public InputField EmailInput;
        [HideInInspector] public string Password;
        public InputField PasswordInput;
        public ICommand PlayerNotFoundCommand;
        public ICommand RegisterClickedCommand;
        public ICommand SuccessfullyLoggedInCommand;


        /// <summary>
        /// Commands are looked up by name here, so OnRegister and OnLoginResponseReceived must not
        /// run before Start.
        /// </summary>
        void Start() {

            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

            PlayerNotFoundCommand = ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("PlayerNotFoundCommand");
            SuccessfullyLoggedInCommand = ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("SuccessfullyLoggedInCommand");
            RegisterClickedCommand = ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("RegisterClickedCommand");
        }

        void Update() {

            // These fields are refreshed every frame; OnSubmit reads them, not the inputs.
            Email = EmailInput.text;
            Password = PasswordInput.text;

        }


        public void OnSubmit() {

            // A standard submit clears any earlier Facebook attempt, so a missing player is
            // reported as wrong credentials.
            _tryingFacebookLogin = false;
            // The result is a set of flags, so username and password errors can both be present.
            Validation validationCode = AccountCreator.GetValidationCode(Email, Password);
            // An invalid username shows its popup but does not return; the NoError check below
            // still stops the login.
            if((validationCode & Validation.InvalidUsername) == Validation.InvalidUsername) {
                var errors = new Dictionary<PopupElements, string>();
                errors.Add(PopupElements.Title, _localization.GetText("InvalidUsername"));
                errors.Add(PopupElements.Description, _localization.GetText("EnterValidUsername"));
                errors.Add(PopupElements.Yes, _localization.GetText("Ok"));
                IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(errors, PopupElements.YesWithTitleAndDesc);
                PopupRequest.Send(PopupPriority.Normal, popup, false);
            }
            // If both are invalid, both popups are sent, the username one first.
            if((validationCode & Validation.InvalidPassword) == Validation.InvalidPassword) {
                var errors = new Dictionary<PopupElements, string>();
                errors.Add(PopupElements.Title, _localization.GetText("InvalidPassword"));
                errors.Add(PopupElements.Description, _localization.GetText("EnterValidPassword"));
                errors.Add(PopupElements.Yes, _localization.GetText("Ok"));
                IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(errors, PopupElements.YesWithTitleAndDesc);
                PopupRequest.Send(PopupPriority.Normal, popup, false);
                // Returning here only skips the NoError check, which could not pass anyway.
                return;
            }
            if(validationCode == Validation.NoError) {

                IUserAuthorization userAuthorization = WebserviceLocator.Instance.GetService<IUserAuthorization>();
                if(userAuthorization == null)
                    Debug.LogError("Unable to get UserAuthorization service!");
                else {

                    // The loading popup is captured by the callback, which kills it before
                    // handling the response.
                    IPopup loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                    PopupRequest.Send(PopupPriority.Normal, loadingPopup, false);

                    userAuthorization.Login(Email, Password,
                        (loginResponse)=> {
                            // Stored before the response is examined, so it is written whatever
                            // the login outcome.
                            PlayerPrefs.SetInt("AuthorizationMethod", (int)AuthentificationMethod.Standard);
                            loadingPopup.Kill();
                            OnLoginResponseReceived(loginResponse);
                        });
                }
            }
        }

        /// <summary>
        /// Payload for the Facebook command: the handler is expected to call
        /// OnLoginResponseRecieved with a string and the login response.
        /// </summary>
        public class LoginWithFacebookCommandArgs {
            public Action<string, LoginResponse> OnLoginResponseRecieved;
        }

        private void OnLoginResponseReceived(LoginResponse loginResponse) {
            switch(loginResponse) {
                case LoginResponse.Success:
                    // For a Facebook login, Email holds the string passed to
                    // OnLoginResponseRecieved, so that string is what gets saved here; Save writes
                    // PlayerPrefs to storage immediately.
                    PlayerPrefs.SetString("Email", Email);
                    PlayerPrefs.Save();
                    
                    SuccessfullyLoggedInCommand.Invoke(null);
                    
                    break;
                case LoginResponse.Error: {
                    var errors = new Dictionary<PopupElements, string>();
                    errors.Add(PopupElements.Title, _localization.GetText("LoginFailed"));
                    errors.Add(PopupElements.Description, _localization.GetText("UsernameOrPasswordWrong"));
                    errors.Add(PopupElements.Yes, _localization.GetText("Ok"));
                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(errors, PopupElements.YesWithTitleAndDesc);
                    PopupRequest.Send(PopupPriority.Normal, popup, false);
                }
                    break;
                case LoginResponse.PlayerCouldNotBeFound: {
                    // Only Facebook logins get the separate command; the flag is reset afterwards
                    // so a later response is treated as a standard one.
                    if(_tryingFacebookLogin) {
                        ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("FacebookLoginSuccessButNoPlayerFoundCommand").Invoke(null);
                        _tryingFacebookLogin = false;
                    } else {
                        var errors = new Dictionary<PopupElements, string>();
                        errors.Add(PopupElements.Title, _localization.GetText("LoginFailed"));
                        errors.Add(PopupElements.Description, _localization.GetText("UsernameOrPasswordWrong"));
                        errors.Add(PopupElements.Yes, _localization.GetText("Ok"));
                        IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(errors, PopupElements.YesWithTitleAndDesc);
                        PopupRequest.Send(PopupPriority.Normal, popup, false);
                    }
                }
                    break;
                default:
                    // Any LoginResponse value not handled above throws.
                    throw new ArgumentOutOfRangeException("loginResponse");
            }
        }

        public void LoginWithFacebookClicked() {
            _tryingFacebookLogin = true;
            // The handler receives only the callback wrapped in the args object; the response
            // arrives later through it.
            ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("OnLoginWithFacebookClickedCommand").Invoke(
                new LoginWithFacebookCommandArgs
                {
                    OnLoginResponseRecieved = OnLoginResponseRecieved
                });
        }

        /// <summary>
        /// Differs from OnLoginResponseReceived by spelling and by the extra string, which it
        /// stores in Email before recording the Facebook method and running the shared handling.
        /// </summary>
        private void OnLoginResponseRecieved(string hash, LoginResponse loginResponse) {
            Email = hash;
            PlayerPrefs.SetInt("AuthorizationMethod", (int)AuthentificationMethod.Facebook);
            OnLoginResponseReceived(loginResponse);
        }

        public void OnForgotPassword() {

            var errors = new Dictionary<PopupElements, string>();
            errors.Add(PopupElements.Title, _localization.GetText("FeatureNotAvailableYet"));
            errors.Add(PopupElements.Yes, _localization.GetText("Ok"));
            // Flags are combined so the popup shows just the title and one button.
            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(errors, PopupElements.Title | PopupElements.Yes);
            PopupRequest.Send(PopupPriority.Normal, popup, false);
        }

        public void OnRegister() {
            RegisterClickedCommand.Invoke(null);
        }

    }
}
