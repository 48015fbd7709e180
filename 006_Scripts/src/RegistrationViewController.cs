/*
 * Collects registration input from UI callbacks and registers the user either with a username and
 * password or through a Facebook login. The input handlers write into public fields, and OnSubmit
 * picks the standard or Facebook path from RegistrationMethod. The standard path validates the
 * fields, shows one popup per failed check, and calls the authorization service only when every
 * check passes. The Facebook path checks the username, logs in, fetches the profile, builds a
 * hashed secret from the profile id and registers with it. Both paths end in
 * OnRegistrationResponseReceived, which either saves credentials and opens the player-data loading
 * screen or shows an error popup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Misc;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Validation = Evolution.Web.Validation;

public class RegistrationViewController : MonoBehaviour
{
    /// <summary>
    /// Selects the path OnSubmit takes; any value other than Standard or Facebook throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public AuthentificationMethod RegistrationMethod;

    [HideInInspector]
    public string UserName = string.Empty;
    [HideInInspector]
    public string Email = string.Empty;
    [HideInInspector]
    public string Password = string.Empty;
    [HideInInspector]
    public string PasswordValidation = string.Empty;
    /// <summary>
    /// Filled from the zipcode field and sent as the country code argument of RegisterUser.
    /// </summary>
    [HideInInspector]
    public string CountryCode;
    /// <summary>
    /// Three-letter code taken from _countries. Start replaces it with the entry that matches the
    /// dropdown's current value.
    /// </summary>
    [HideInInspector]
    public string Country = "DEU";
    public Dropdown ComboBox;

    /// <summary>
    /// Indexed by the dropdown's option index, so its order must match the dropdown options. An
    /// index past the last of the 12 entries throws.
    /// </summary>
    private readonly string[] _countries = new[]
    {
        "DEU", //germany
        "ENG", //england
        "ESP", //spain
        "FRA", //france
        "ITA", //italy
        "AUS", //australia
        "CAN", //canada
        "NIR", //northern ireland
        "NZL", //new zealand
        "SCT", //scotland
        "USA", //united states
        "WAL" //wales
    };

    private ILocalization _localization;

    /// <summary>
    /// Start syncs Country with the dropdown's initial selection, so Country holds a value even if
    /// the user never changes the dropdown.
    /// </summary>
    private void Start()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

        OnCountryChanged(ComboBox.value);
    }

    public void OnCountryChanged(int index)
    {
        Country = _countries[index];
        Debug.Log(Country);
    }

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

    /// <summary>
    /// The value is stored in CountryCode, not in a zipcode field.
    /// </summary>
    public void OnZipcodeChanged(string zipcode)
    {
        CountryCode = zipcode;
    }

    public void OnSubmit()
    {
        switch (RegistrationMethod)
        {
            case AuthentificationMethod.Standard: OnStandardRegistration(); break;
            case AuthentificationMethod.Facebook: OnFacebookRegistration(); break;
            default: throw new ArgumentOutOfRangeException();
        }
    }

    public void OnStandardRegistration()
    {
        // GetValidationCode returns bit flags, so several checks can fail at once. Each set flag
        // below shows its own popup, and several popups may be queued together.
        Validation validationCode = AccountCreator.GetValidationCode(UserName, Email, Password, PasswordValidation);

        if ((validationCode & Validation.InvalidUsername) == Validation.InvalidUsername)
        {
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("InvalidUsername") },
                { PopupElements.Content, _localization.GetText("SpecialCharactersNotAllowed")  },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }
        if ((validationCode & Validation.InvalidEmail) == Validation.InvalidEmail)
        {
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("InvalidMail") },
                { PopupElements.Content, _localization.GetText("EnterValidMail")  },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }
        if ((validationCode & Validation.InvalidPassword) == Validation.InvalidPassword)
        {
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("InvalidPassword") },
                { PopupElements.Content, _localization.GetText("PasswordShouldNotBeEmpty")  },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }
        if ((validationCode & Validation.InvalidValidationPassword) == Validation.InvalidValidationPassword)
        {
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("InvalidPassword") },
                { PopupElements.Content, _localization.GetText("PasswordsDontMatch")  },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }

        // Registration proceeds only when the code equals Pass, meaning no failure flag is set.
        if (validationCode == Validation.Pass)
        {
            IUserAuthorization userAuthService = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();

            // Without the service the method logs and returns before any loading popup is shown.
            if (userAuthService == null)
            {
                Debug.LogError("Unable to get service UserAuthorization");
                return;
            }

            IPopup loading = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.High, loading);
            // The callback records the standard method in PlayerPrefs, closes the loading popup
            // and then handles the response. The method is stored whatever the response is.
            userAuthService.RegisterUser(UserName, Password, Email, Country, CountryCode, (registrationResponse) =>
            {
                PlayerPrefs.SetInt("AuthorizationMethod", (int)AuthentificationMethod.Standard);
                loading.Kill();
                OnRegistrationResponseReceived(registrationResponse);
            });
        }
    }

    private void OnFacebookRegistration()
    {
        // Only the username is checked on this path; the email and password fields are not
        // validated.
        if (!AccountCreator.IsValidUsername(UserName))
        {
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("InvalidUsername") },
                { PopupElements.Content, _localization.GetText("SpecialCharactersNotAllowed")  },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }
        else
        {
            string[] permissions = new[] { "email" };
            // Requests the email read permission; the result arrives in OnFacebookLoginResult.
            FB.LogInWithReadPermissions(permissions, OnFacebookLoginResult);
        }
    }

    private void OnFacebookLoginResult(ILoginResult result)
    {
        // A cancelled login ends silently, with no popup.
        if (result.Cancelled)
            return;

        // The Facebook error text becomes the popup content as it is, without localization.
        if (result.Error != null)
        {
            Debug.Log("Facebook login failed with error: " + result.Error);
            Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
            {
                { PopupElements.Title, _localization.GetText("LoginFailed") },
                { PopupElements.Content, result.Error },
                { PopupElements.LeftButton, _localization.GetText("Ok") }
            };

            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
            PopupRequest.Send(PopupPriority.High, popup);
        }
        else if (FB.IsLoggedIn)
        {
            // The profile is requested only after a login that ended logged in. A result with no
            // error that is not logged in does nothing.
            IPopup loading = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.High, loading);
            // Asks the Graph API for name and email. The loading popup is closed before the
            // returned data is handled.
            FB.API("/me?fields=name,email", HttpMethod.GET, delegate (IGraphResult graphResult) {
                loading.Kill();
                OnFacebookDataReceived(graphResult);
            });
        }
    }

    private void OnFacebookDataReceived(IGraphResult result)
    {
        IDictionary<string, object> data = result.ResultDictionary;

        Debug.Log(result.ResultDictionary);

        object resultId = data["id"];
        // The profile id gets a fixed suffix, and the ASCII bytes are hashed with MD5. The 16-byte
        // hash is written as 32 lowercase hex characters: BitConverter yields text like "0A-FF",
        // which becomes "0aff".
        string fbSecret = resultId + "HASH_SALT_PLACEHOLDER";

        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(fbSecret);
        inputBytes = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(inputBytes);
        fbSecret = BitConverter.ToString(inputBytes).Replace("-", string.Empty).ToLower();

        IUserAuthorization userAuthService = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();

        if (userAuthService == null)
        {
            Debug.LogError("Unable to get service UserAuthorization");
            return;
        }

        // The Facebook method is stored before the request is sent. The standard path stores its
        // method inside the callback instead.
        PlayerPrefs.SetInt("AuthorizationMethod", (int) AuthentificationMethod.Facebook);
        // This overload passes the hashed secret in the slot where the standard path passes the
        // password, and sends no email. No loading popup is shown for this request.
        userAuthService.RegisterUser(UserName, fbSecret, Country, CountryCode, OnRegistrationResponseReceived);
    }

    /// <summary>
    /// Maps each response value to either a screen change or an error popup. Values not listed in
    /// the switch do nothing.
    /// </summary>
    private void OnRegistrationResponseReceived(RegistrationResponse registrationResponse)
    {
        switch (registrationResponse)
        {
            case RegistrationResponse.Successfull:
                Debug.Log("Successfully registered");

                // The username is written under the "Email" key, and the typed password is handed
                // to ConnectionObserver before the prefs are saved.
                PlayerPrefs.SetString("Email", UserName);
                ConnectionObserver.Password = Password;
                PlayerPrefs.Save();

                // Moves on to the screen that loads player data; the second argument is false.
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.LoadingPlayerData, false);
                break;
            case RegistrationResponse.UsernameTaken:
                {
                    Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
                    {
                        { PopupElements.Title, _localization.GetText("NameAlreadyTaken") },
                        { PopupElements.Content, _localization.GetText("NameAlreadyTaken")  },
                        { PopupElements.LeftButton, _localization.GetText("Ok") }
                    };

                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
            case RegistrationResponse.EmailTaken:
                {
                    Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
                    {
                        { PopupElements.Title, _localization.GetText("Error") },
                        { PopupElements.Content, _localization.GetText("EMailAlreadyTaken")  },
                        { PopupElements.LeftButton, _localization.GetText("Ok") }
                    };

                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
            case RegistrationResponse.UnknownError:
                {
                    Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
                    {
                        { PopupElements.Title, _localization.GetText("Error") },
                        { PopupElements.Content, _localization.GetText("RegistrationFailed")  },
                        { PopupElements.LeftButton, _localization.GetText("Ok") }
                    };

                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton);
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
            case RegistrationResponse.WrongZipcode:
                {
                    // This popup has no title; only the content and button flags are passed to
                    // Create.
                    Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
                    {
                        { PopupElements.Content, _localization.GetText("InvalidZipcode")  },
                        { PopupElements.LeftButton, _localization.GetText("Ok") }
                    };

                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Content | PopupElements.LeftButton);
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
            case RegistrationResponse.WrongVersion:
                {
                    Dictionary<PopupElements, string> element = new Dictionary<PopupElements, string>()
                    {
                        { PopupElements.Title, _localization.GetText("NewerVersionRequiredTitle") },
                        { PopupElements.Content, _localization.GetText("NewerVersionRequiredDesc")  },
                        { PopupElements.LeftButton, _localization.GetText("Ok") }
                    };

                    // The popup's callback opens a store page. The platform switch picks the link
                    // for Android or iPhone, and every other platform keeps the default link set
                    // first.
                    IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(element, PopupElements.Title | PopupElements.Content | PopupElements.LeftButton, (response) =>
                    {
                        string url = @"https://play.google.com/store/apps/details?id=com.example.quiz.beer";

                        switch (Application.platform)
                        {
                            case RuntimePlatform.Android:
                                url = @"https://play.google.com/store/apps/details?id=com.example.quiz.beer";
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                url = @"https://itunes.apple.com/us/app/welt-der-biere-das-bierquiz/id1018723149?l=de&ls=1&mt=8";
                                break;
                        }

                        Application.OpenURL(url);
                    });
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
        }
    }
}
