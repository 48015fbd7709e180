/*
 * Lets the player change country and zip code. Awake fills the zip field from the authorized user.
 * Start selects the user's country in the dropdown and copies it into Country, using "DEU" when
 * none is set. The input callbacks update Country and CountryCode, and OnSubmit asks for
 * confirmation before sending both to the user service. The service's result code chooses a
 * success, invalid-zip or too-early popup.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Contents = System.Collections.Generic.Dictionary<Evolution.UI.Popup.PopupElements, string>;

public class ChangeProfileViewController : MonoBehaviour
{
	[HideInInspector] public string Country = "DEU";
	[HideInInspector] public string CountryCode;

	public InputField Input;
	public Dropdown Dropdown;

	/// <summary>
	/// The dropdown's option order must match this array, because indexes are converted in both
	/// directions through it.
	/// </summary>
	private readonly string[] _countries = new[]
	                                       {
                                               "DEU",
                                                 "ENG",
                                                 "ESP",
                                                 "FRA",
                                                 "ITA",
                                                 "AUS",
                                                 "CAN",
                                                 "NIR",
                                                 "NZL",
                                                 "SCT",
                                                 "USA",
                                                 "WAL"
                                             };

	private ILocalization _localization;
	private IUserAuthorization _userAuthorization;

	private void Awake()
	{
		_localization        = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
		_userAuthorization   = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();

		Input.text = !string.IsNullOrEmpty(_userAuthorization.Zipcode) ? _userAuthorization.Zipcode : string.Empty;
	}

	private void Start()
	{
		// The dropdown index is set from the raw user country, so an empty or unlisted country
		// passes -1. Country itself falls back to "DEU" only when the value is empty.
		Dropdown.value = GetIndexFromCountry(_userAuthorization.Country);
		Country = string.IsNullOrEmpty(_userAuthorization.Country) ? "DEU" : _userAuthorization.Country;
	}

	public void OnZipcodeChanged(string newZipcode)
	{
		// The zip code text is kept in CountryCode, and that field is what OnConfirmZipcodeChange
		// sends. It stays null if the field is never edited.
		CountryCode = newZipcode;
	}

	public void OnSubmit()
	{
		var data = new Contents
			       {
				       {PopupElements.HEADER, _localization.GetText("ChangeZipcodeTitle")},
				       {PopupElements.DESCRIPTION, _localization.GetText("ChangeZipcodeDesc")},
				       {PopupElements.OK_LABEL, _localization.GetText("Yes")},
				       {PopupElements.CANCEL_LABEL, _localization.GetText("No")}
			       };

		var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.HEADER | PopupElements.DESCRIPTION | PopupElements.CANCEL | PopupElements.OK, response =>
		                                                                                                      {
			                                                                                                      // Only OK continues; cancel or any other response
			                                                                                                      // closes without a request.
			                                                                                                      if (response == PopupElements.OK)
			                                                                                                      {
				                                                                                                          OnConfirmZipcodeChange();
			                                                                                                      }
		                                                                                                      });

		PopupRequest.Send(PopupPriority.ALERT, popup);
	}

	private void OnConfirmZipcodeChange()
	{
		var userService = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserService>();
		userService.ChangeZipcode(Country, CountryCode, code =>
				{
			       if (code == ZipcodeChangeCode.OK)
			       {
				       var currentUser = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
				       // The local user's zip code is updated only on OK, so a later Awake fills
				       // the field with the new value.
				       currentUser.Zipcode = CountryCode;

				       var data = new Contents
				                  {
					                  {PopupElements.DESCRIPTION, _localization.GetText("ZipcodeChangedSuccess")},
					                  {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				                  };
				       var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.OK, callback => MonoSingleton<ScreenManager>.Instance.GoBack());
				       PopupRequest.Send(PopupPriority.ALERT, popup);
			       }
			       else if (code == ZipcodeChangeCode.ZIPCODE_INVALID)
			       {
				       var data = new Contents
				                  {
					                  {PopupElements.DESCRIPTION, _localization.GetText("InvalidZipcode")},
					                  {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				                  };
				       var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.OK);
				       PopupRequest.Send(PopupPriority.ALERT, popup);
			       }
			       else
			       {
				       var data = new Contents
				                  {
					                  {PopupElements.DESCRIPTION, _localization.GetText("ZipcodeChangeTooEarly")},
					                  {PopupElements.OK_LABEL, _localization.GetText("Ok")}
				                  };
				       var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.OK);
				       PopupRequest.Send(PopupPriority.ALERT, popup);
			       }
				});
	}

	public void OnCountryChanged(int index)
	{
		// index must lie within the array: 4 selects "ITA", and anything outside 0..11 throws.
		Country = _countries[index];
		Debug.Log(Country);
	}

	private int GetIndexFromCountry(string country)
	{
		// Returns -1 for a null or unlisted country.
		return Array.IndexOf(_countries, country);
	}
}
