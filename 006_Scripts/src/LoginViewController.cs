/*
 * Handles the login screen. It validates the typed email and password, logs in through the user
 * authorization service, and logs in with Facebook by hashing the Facebook user id into a login
 * name. Both paths share OnLoginResponseReceived, which saves the credentials and opens
 * player-data loading on success, or shows a popup. _tryingFacebookLogin marks the Facebook path,
 * so an unknown user is sent to Facebook registration rather than shown an error. OnSubmit clears
 * that mark, and OnLoginWithFacebook sets it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Misc;
using Assets.Scripts.Types;
using Assets.Scripts.UI.ViewControllers;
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

public class LoginViewController : MonoBehaviour
{
	public InputField EmailInput;
	public InputField PasswordInput;

	[HideInInspector]
	public string Email;

	[HideInInspector]
	public string Password;

	private ILocalization _localization;
	private bool _tryingFacebookLogin;

	private void Start()
	{
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
	}

	/// <summary>
	/// The input fields are copied every frame, so Email and Password always hold what is typed.
	/// The Facebook path overwrites Email only until the next frame.
	/// </summary>
	private void Update()
	{
		Email = EmailInput.text;
		Password = PasswordInput.text;
	}
	
	public void OnSubmit()
	{
		_tryingFacebookLogin = false;
		var validationCode = AccountCreator.GetValidationCode(Email, Password);

		// The validation code holds bit flags, so a bad username and a bad password each show
		// their own popup, one after the other.
		if ((validationCode & Validation.InvalidUsername) == Validation.InvalidUsername)
		{
			var popupContent = new Dictionary<PopupElements, string>
			{
				{PopupElements.Title, _localization.GetText("InvalidUsername")},
				{PopupElements.Body, _localization.GetText("EnterValidUsername")},
				{PopupElements.PositiveText, _localization.GetText("Ok")},
			};

			var popup = PopupFactory.Instance.Create(popupContent, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText);

			PopupRequest.Send(PopupPriority.High, popup);
		}

		if ((validationCode & Validation.InvalidPassword) == Validation.InvalidPassword)
		{
			var popupContent = new Dictionary<PopupElements, string>
			{
				{PopupElements.Title, _localization.GetText("InvalidPassword")},
				{PopupElements.Body, _localization.GetText("EnterValidPassword")},
				{PopupElements.PositiveText, _localization.GetText("Ok")},
			};

			var popup = PopupFactory.Instance.Create(popupContent, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText);

			PopupRequest.Send(PopupPriority.High, popup);
		}

		// Only a fully valid code reaches the server; any flag set stops here once its popup has
		// been shown.
		if (validationCode == Validation.Ok)
		{
			var userAuth = WebserviceLocator.Instance.GetService<IUserAuthorization>();
			if (userAuth == null)
			{
				Debug.LogError("Unable to get UserAuthorization service!");
				return;
			}

			var loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
			PopupRequest.Send(PopupPriority.High, loadingPopup);

			userAuth.Login(Email, Password, loginResponse =>
			{
				// The login method is stored for every response, failures included, before the
				// response is handled.
				PlayerPrefs.SetInt("AuthorizationMethod", (int) AuthentificationMethod.Standard);
				loadingPopup.Kill();
				OnLoginResponseReceived(loginResponse);
			});
		}
	}

	private void OnLoginResponseReceived(LoginResponse loginResponse)
	{
		switch (loginResponse)
		{
			case LoginResponse.Successfull:
				PlayerPrefs.SetString("Email", Email);
				// The password goes only to ConnectionObserver, while the email is kept in
				// PlayerPrefs.
				ConnectionObserver.Password = Password;
				PlayerPrefs.Save();

				ScreenManager.Instance.ChangeScreen(UIScreen.LoadingPlayerData);
				break;

			case LoginResponse.WrongUserNameOrPassword:
				var popupContent = new Dictionary<PopupElements, string>
				{
					{PopupElements.Title, _localization.GetText("LoginFailed")},
					{PopupElements.Body, _localization.GetText("UsernameOrPasswordWrong")},
					{PopupElements.PositiveText, _localization.GetText("Ok")},
				};

				var popup = PopupFactory.Instance.Create(popupContent, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText);

				PopupRequest.Send(PopupPriority.High, popup);
				break;

			case LoginResponse.UnknownUser:
				// A Facebook login whose hashed id is unknown has no account yet, so the user goes
				// to registration instead of seeing an error.
				if (_tryingFacebookLogin)
				{
					ScreenManager.Instance.ChangeScreen(UIScreen.FacebookRegistration);
					_tryingFacebookLogin = false;
					return;
				}

				var failedPopup = new Dictionary<PopupElements, string>
				{
					{PopupElements.Title, _localization.GetText("LoginFailed")},
					{PopupElements.Body, _localization.GetText("UsernameOrPasswordWrong")},
					{PopupElements.PositiveText, _localization.GetText("Ok")},
				};

				var unknownUserPopup = PopupFactory.Instance.Create(failedPopup, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText);

				PopupRequest.Send(PopupPriority.High, unknownUserPopup);
				break;

			case LoginResponse.UpdateRequired:
				var content = new Dictionary<PopupElements, string>
				{
					{PopupElements.Title, _localization.GetText("NewerVersionRequiredTitle")},
					{PopupElements.Body, _localization.GetText("NewerVersionRequiredDesc")},
					{PopupElements.PositiveText, _localization.GetText("Ok")},
				};

				var updatePopup = PopupFactory.Instance.Create(content, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText, response =>
				{
					var url = "https://play.google.com/store/apps/details?id=com.example.quiz";
					// The store link is chosen by platform, and any platform other than the two
					// listed keeps the Android link.
					switch (Application.platform)
					{
						case RuntimePlatform.Android:
							url = "https://play.google.com/store/apps/details?id=com.example.quiz";
							break;
						case RuntimePlatform.IPhonePlayer:
							url = "https://itunes.apple.com/app/id0000000000";
							break;
					}
					Application.OpenURL(url);
				});
				PopupRequest.Send(PopupPriority.High, updatePopup);
				break;
			// Any response value without a case here throws.
			default:
				throw new ArgumentOutOfRangeException("loginResponse");
		}
	}

	public void OnForgotPassword()
	{
		var content = new Dictionary<PopupElements, string>
		{
			{PopupElements.Title, _localization.GetText("FeatureNotAvailableYet")},
			{PopupElements.PositiveText, _localization.GetText("Ok")},
		};

		// Only a title and an OK button are shown; no reset is requested.
		var popup = PopupFactory.Instance.Create(content, PopupElements.Title | PopupElements.PositiveText);

		PopupRequest.Send(PopupPriority.High, popup);
	}

	public void OnRegister()
	{
		ScreenManager.Instance.ChangeScreen(UIScreen.Registration);
	}

	public void OnLoginWithFacebook()
	{
		// Set before the Facebook dialog opens, so a later UnknownUser response sends the user to
		// Facebook registration.
		_tryingFacebookLogin = true;
		string[] perms = {"email"};
		FB.LogInWithReadPermissions(perms, OnFacebookLoginResult);
	}

	private void OnFacebookLoginResult(ILoginResult result)
	{
		// A cancelled dialog returns with no message.
		if (result.Cancelled)
		{
			return;
		}

		if (result.Error != null)
		{
			Debug.Log("Facebook login failed with error: " + result.Error);

			var content = new Dictionary<PopupElements, string>
			{
				{PopupElements.Title, _localization.GetText("LoginFailed")},
				{
					PopupElements.Body,
					string.Format("{0}\n\n{1}", _localization.GetText("FBLoginError"), result.Error)
				},
				{PopupElements.PositiveText, _localization.GetText("Ok")},
			};

			var errorPopup = PopupFactory.Instance.Create(content, PopupElements.Title | PopupElements.Body | PopupElements.PositiveText);

			PopupRequest.Send(PopupPriority.High, errorPopup);
		}
		else
		{
			// With no error but no active Facebook session, nothing more happens.
			if (FB.IsLoggedIn)
			{
				var popup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
				PopupRequest.Send(PopupPriority.High, popup);

				// The graph request asks for name and email, but only the id is read from the
				// result.
				FB.API("/me?fields=name,email", HttpMethod.GET, graphResult =>
				{
					popup.Kill();
					OnFacebookDataReceived(graphResult);
				});
			}
		}
	}

    private void OnFacebookDataReceived(IGraphResult result)
	{
		if (result.Error == null)
		{
			//this returns a dictionary with strings that have to be parsed into other values
			var data = result.ResultDictionary;

			var id = data["id"];

			// The id plus a fixed suffix is encoded as ASCII and hashed with MD5. The 16 bytes
			// become a 32-character lowercase hex string, for example bytes 0A FF giving "0A-FF"
			// and then "0aff".
			var stringToHash = id + "HASH_SALT_PLACEHOLDER";
			var bytes = Encoding.ASCII.GetBytes(stringToHash);

			MD5 md5 = new MD5CryptoServiceProvider();
			bytes = md5.ComputeHash(bytes);

			var md5string = BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();

			var userAuth = WebserviceLocator.Instance.GetService<IUserAuthorization>();
			if (userAuth == null)
			{
				Debug.LogError("Unable to get service UserAuthorization");
				return;
			}

			userAuth.Login(md5string, (LoginResponse response) =>
			{
				// Email is set before the shared handler runs, so on success the hash is what gets
				// stored under "Email".
				Email = md5string;
				PlayerPrefs.SetInt("AuthorizationMethod", (int) AuthentificationMethod.Facebook);

				OnLoginResponseReceived(response);
			});
		}
		else
		{
			// The error is only logged, with no popup.
			Debug.Log("Facebook login failed: Error: " + result.Error);
		}
	}
}
