/*
 * Collects registration input from UI events and registers the player, either with the entered
 * credentials or through a Facebook command. Input handlers only store values, and OnSubmit picks
 * the path from RegistrationMethod. The standard path validates all fields at once, queues one
 * error popup per failed check and calls RegisterUser only when everything passes. The Facebook
 * path validates just the username, then derives a password from the returned Facebook id. Both
 * paths end in OnRegistrationResponseReceived, which stores preferences and either runs the
 * success command or shows an error popup.
 */
namespace Evolution.UI.ViewControllers
{
    using System;
    using Common;
    using UnityEngine;
    using Web;
    using Webservice;
    using Webservice.Enums;
    using Webservice.Interfaces;

    public class RegistrationViewController : MonoBehaviour
    {
        /// <summary>
        /// Sent unchanged as the country in both registration calls. Nothing in this class assigns
        /// it, so it keeps its inspector value.
        /// </summary>
        public string Country = "";
        /// <summary>
        /// Selects which path OnSubmit takes; only Standard and Facebook are handled.
        /// </summary>
        public AuthentificationMethod RegistrationMethod = AuthentificationMethod.Standard;
        private ILocalization _localization;
        private ICommand _onSuccessfullyRegisteredCommand;

        /// <summary>
        /// Holds the zipcode from OnZipcodeChanged; it is passed as the CountryCode argument of
        /// RegisterUser.
        /// </summary>
        [HideInInspector]
        public string CountryCode;

        [HideInInspector]
        public string Email = "";

        [HideInInspector]
        public string Password = "";

        [HideInInspector]
        public string PasswordValidation = "";

        [HideInInspector]
        public string UserName = "";

        /// <summary>
        /// Services are resolved in Start, so a submit before Start would find _localization unset.
        /// The success command may be absent and is null-checked where it is used.
        /// </summary>
        private void Start()
        {
            _onSuccessfullyRegisteredCommand =
                ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("OnSuccessfullyRegistered");
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        }

        /// <summary>
        /// The change handlers store raw input without checks; all validation waits for OnSubmit.
        /// </summary>
        public void OnUsernameChanged(string name)
        {
            UserName = name;
        }

        public void OnEmailChanged(string email)
        {
            Email = email;
        }

        public void OnPasswordChanged(string password)
        {
            Password = password;
        }

        public void OnPasswordVerificationChanged(string password)
        {
            PasswordValidation = password;
        }

        public void OnZipcodeChanged(string zipcode)
        {
            CountryCode = zipcode;
        }

        /// <summary>
        /// An unhandled RegistrationMethod throws ArgumentOutOfRangeException.
        /// </summary>
        public void OnSubmit()
        {
            switch (RegistrationMethod)
            {
                case AuthentificationMethod.Standard:
                    OnStandardRegistration();
                    break;
                case AuthentificationMethod.Facebook:
                    OnFacebookRegistration();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// GetValidationCode returns bit flags, and each flag is tested on its own, so one submit
        /// can send several popups. With InvalidUsername and InvalidEmail both set, two error
        /// popups are queued and no request is made.
        /// </summary>
        public void OnStandardRegistration()
        {
            Validation validationresult = AccountCreator.GetValidationCode(UserName, Email, Password, PasswordValidation);

            // Each check masks out one flag and compares the result with that flag, so it is true
            // whenever that bit is set, regardless of other bits.
            if ((validationresult & Validation.InvalidUsername) == Validation.InvalidUsername)
            {
                var elements = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("InvalidUsername")},
                    {Popup.PopupElements.Description, _localization.GetText("SpecialCharactersNotAllowed")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                var errorPopup = Popup.PopupFactory.Instance.Create(elements, Popup.PopupElements.YesWithTitleAndDesc);
                Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopup);
            }
            if ((validationresult & Validation.InvalidEmail) == Validation.InvalidEmail)
            {
                var elements = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("InvalidMail")},
                    {Popup.PopupElements.Description, _localization.GetText("EnterValidMail")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                var errorPopup = Popup.PopupFactory.Instance.Create(elements, Popup.PopupElements.YesWithTitleAndDesc);
                Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopup);
            }
            if ((validationresult & Validation.InvalidPassword) == Validation.InvalidPassword)
            {
                var elements = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("InvalidPassword")},
                    {Popup.PopupElements.Description, _localization.GetText("PasswordShouldNotBeEmpty")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                var errorPopup = Popup.PopupFactory.Instance.Create(elements, Popup.PopupElements.YesWithTitleAndDesc);
                Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopup);
            }
            // A password mismatch reuses the InvalidPassword title with its own description.
            if ((validationresult & Validation.InvalidValidation) == Validation.InvalidValidation)
            {
                var elements = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("InvalidPassword")},
                    {Popup.PopupElements.Description, _localization.GetText("PasswordsDontMatch")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                var errorPopup = Popup.PopupFactory.Instance.Create(elements, Popup.PopupElements.YesWithTitleAndDesc);
                Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopup);
            }

            // Registration proceeds only when the result is exactly Pass; any other value stops
            // here after the popups above.
            if(validationresult==Validation.Pass)
            {
                var userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
                if (userAuthorization == null)
                {
                    Debug.LogError("Unable to get service UserAuthorization");
                }
                else
                {
                    // The loading popup stays until the service calls back. The callback stores
                    // the Standard method in PlayerPrefs for every response, success or not, then
                    // closes the popup and handles the response.
                    Popup.IPopup popup = Popup.PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                    Popup.PopupRequest.Send(Popup.PopupPriority.Normal, popup);
                    userAuthorization.RegisterUser(UserName, Password, Email,
                        Country, CountryCode, (registrationResponse)=>
                        {
                            PlayerPrefs.SetInt("AuthorizationMethod", (int)AuthentificationMethod.Standard);
                            popup.Kill();
                            OnRegistrationResponseReceived(registrationResponse);
                        });
                }
            }
        }

        /// <summary>
        /// Only the username is validated; the Facebook path sends no e-mail and builds its own
        /// password.
        /// </summary>
        private void OnFacebookRegistration()
        {
            if (!AccountCreator.IsValidUsername(UserName))
            {
                var elements = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("InvalidUsername")},
                    {Popup.PopupElements.Description, _localization.GetText("SpecialCharactersNotAllowed")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                var errorPopup = Popup.PopupFactory.Instance.Create(elements, Popup.PopupElements.YesWithTitleAndDesc);
                Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopup);
            }
            else
            {
                // The command gets OnFacebookDataReceived as an Action argument; registration
                // continues only when that action is invoked with the result dictionary.
                ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("RegisterWithFacebookCommand").Invoke(new Action<System.Collections.Generic.IDictionary<string, object>>(OnFacebookDataReceived));
            }
        }

        /// <summary>
        /// Derives a password from the Facebook id. The id's string form plus a fixed suffix is
        /// ASCII-encoded, hashed with MD5 and written as lowercase hex without dashes. BitConverter
        /// gives a form like A1-B2-... for the 16 hash bytes, which becomes a1b2..., 32 characters.
        /// The same id always yields the same password.
        /// </summary>
        private void OnFacebookDataReceived(System.Collections.Generic.IDictionary<string, object> resultDict)
        {
            var id = resultDict["id"];
            var password = id + "YOUR_PASSWORD_SALT";
            var passwordBytes = System.Text.Encoding.ASCII.GetBytes(password);
            passwordBytes = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(passwordBytes);
            password = System.BitConverter.ToString(passwordBytes).Replace("-", "").ToLower();

            var userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
            if (userAuthorization == null)
            {
                Debug.LogError("Unable to get service UserAuthorization");
            }
            else
            {
                // Here the Facebook method is saved before the request is sent, whereas the
                // standard path saves its method inside the response callback.
                PlayerPrefs.SetInt("AuthorizationMethod", (int)AuthentificationMethod.Facebook);
                // This RegisterUser overload takes no e-mail, and this path shows no loading
                // popup.
                userAuthorization.RegisterUser(UserName, password, Country, CountryCode, OnRegistrationResponseReceived);
            }
        }

        /// <summary>
        /// Maps the service's registration result to feedback; response values not listed here
        /// produce neither a popup nor the success command.
        /// </summary>
        private void OnRegistrationResponseReceived(RegistrationResponse registrationResponse)
        {
            switch (registrationResponse)
            {
                case RegistrationResponse.Success:
                    Debug.Log("Successfully registered");
                    // The UserName, not Email, is saved under the Email key; Save then writes the
                    // preferences to disk.
                    PlayerPrefs.SetString("Email", UserName);
                    PlayerPrefs.Save();
                    if (_onSuccessfullyRegisteredCommand != null)
                        _onSuccessfullyRegisteredCommand.Invoke();
                    break;
                // The same localization key fills both the title and the description.
                case RegistrationResponse.ErrorNameDuplicate:
                    var elementsNames = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("NameAlreadyTaken")},
                    {Popup.PopupElements.Description, _localization.GetText("NameAlreadyTaken")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                    var errorPopupNames = Popup.PopupFactory.Instance.Create(elementsNames, Popup.PopupElements.YesWithTitleAndDesc);
                    Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopupNames);
                    break;
                case RegistrationResponse.ErrorEmailDuplicate:
                    var elementsMails = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("Error")},
                    {Popup.PopupElements.Description, _localization.GetText("EMailAlreadyTaken")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                    var errorPopupMails = Popup.PopupFactory.Instance.Create(elementsMails, Popup.PopupElements.YesWithTitleAndDesc);
                    Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopupMails);
                    break;
                case RegistrationResponse.ErrorRegistration:
                    var elementsReg = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Title, _localization.GetText("Error")},
                    {Popup.PopupElements.Description, _localization.GetText("RegistrationFailed")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                    var errorPopupReg = Popup.PopupFactory.Instance.Create(elementsReg, Popup.PopupElements.YesWithTitleAndDesc);
                    Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopupReg);
                    break;
                case RegistrationResponse.ErrorInvalidZipcode:
                    var elementsZip = new System.Collections.Generic.Dictionary<Popup.PopupElements, string>
                {
                    {Popup.PopupElements.Description, _localization.GetText("InvalidZipcode")},
                    {Popup.PopupElements.Yes, _localization.GetText("Ok")},
                };

                    // This popup has no title: its layout is the OR of the Description and Yes
                    // flags, so PopupElements is used as a flag set.
                    var errorPopupZip = Popup.PopupFactory.Instance.Create(elementsZip, Popup.PopupElements.Description | Popup.PopupElements.Yes);
                    Popup.PopupRequest.Send(Popup.PopupPriority.Normal, errorPopupZip);
                    break;
            }
        }
    }
}
