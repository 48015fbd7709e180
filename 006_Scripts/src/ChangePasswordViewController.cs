/*
 * Screen logic for changing the account password. Input callbacks store the old, new and repeated
 * password, and OnSubmit validates the new pair before calling the user service. Validation
 * results are bit flags, so each failed check raises its own alert, and both can show at once. For
 * a valid pair, a loading popup covers the request. The response then shows either success, which
 * navigates back and updates ConnectionObserver.Password, or an invalid-old-password alert.
 */
using Assets.Scripts.Misc;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using UnityEngine;
using Contents = System.Collections.Generic.Dictionary<Evolution.UI.Popup.PopupElements, string>;
using Validation = Evolution.Web.Validation;

public class ChangePasswordViewController : MonoBehaviour
{
	[HideInInspector] public string Password           = string.Empty;
	[HideInInspector] public string PasswordValidation = string.Empty;

	private ILocalization _localization;
	private string _oldPassword;

	private void Awake()
	{
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

		// When the Facebook SDK is initialized and a user is logged in, the whole object is
		// deactivated, which hides the form.
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			gameObject.SetActive(false);
		}
	}

	public void OnOldPasswordChanged(string password)
	{
		_oldPassword = password;
	}

	public void OnPasswordChanged(string password)
	{
		Password = password;
	}

	public void OnValidationPasswordChanged(string password)
	{
		PasswordValidation = password;
	}

	public void OnSubmit()
	{
		var result = AccountCreator.GetValidationCodePass(Password, PasswordValidation);

		// Flags are tested with a mask, so a result carrying several flags shows every matching
		// popup in turn.
		if ((result & Validation.InvalidPassword) == Validation.InvalidPassword)
		{
			var data = new Contents
				       {
					       {PopupElements.HEADER, _localization.GetText("InvalidPassword")},
					       {PopupElements.DESCRIPTION, _localization.GetText("PasswordShouldNotBeEmpty")},
					       {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				       };

			var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.HEADER | PopupElements.DESCRIPTION | PopupElements.OK);
			PopupRequest.Send(PopupPriority.ALERT, popup);
		}

		if ((result & Validation.InvalidValidationPassword) == Validation.InvalidValidationPassword)
		{
			var data = new Contents
				       {
					       {PopupElements.HEADER, _localization.GetText("InvalidPassword")},
					       {PopupElements.DESCRIPTION, _localization.GetText("PasswordsDontMatch")},
					       {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				       };
			var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.HEADER | PopupElements.DESCRIPTION | PopupElements.OK);
			PopupRequest.Send(PopupPriority.ALERT, popup);
		}

		// The request is sent only when the result equals Valid exactly. If any failure flag is
		// set, only the alerts above appear.
		if (result == Validation.Valid)
		{
            var userService = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserService>();

            // Without the user service, the error is logged and the method returns before any
            // loading popup appears.
            if (userService == null)
            {
                Debug.LogError("Unable to get service UserAuthorization");
                return;
            }

		    var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
		    PopupRequest.Send(PopupPriority.ALERT, loadingPopup);

		    // _oldPassword stays null if OnOldPasswordChanged was never called, and it is passed
		    // on as it is.
		    userService.ChangePassword(_oldPassword, Password, success =>
		                                                       {
                                                                   // The loading popup is closed before the result
                                                                   // popup is requested, so it does not stay on top of
                                                                   // it.
                                                                   loadingPopup.Kill();
		                                                           OnChangePasswordResponseReceived(success);
		                                                       });
        }
	}

	private void OnChangePasswordResponseReceived(bool wasSuccessful)
	{
        if (wasSuccessful)
		{
			var data = new Contents
				       {
					       {PopupElements.DESCRIPTION, _localization.GetText("PassSuccessfullyChanged")},
					       {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				       };

			var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.OK, response => MonoSingleton<ScreenManager>.Instance.GoBack());
			PopupRequest.Send(PopupPriority.ALERT, popup);

			// The stored password changes only after the service reports success, so a failed
			// change leaves it as it was.
			ConnectionObserver.Password = Password;
		}
        else
        {
            var data = new Contents
				       {
					       {PopupElements.DESCRIPTION, _localization.GetText("OldPassInvalid")},
					       {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				       };
			var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.OK);
			PopupRequest.Send(PopupPriority.ALERT, popup);
		}
	}
}
