/*
 * Handles account registration, login, logout, premium upgrade and user-data refresh against the
 * webservice, and holds the signed-in User, Country and Zipcode. Each request is serialized to
 * JSON and passed to the manager's Consume or Post with a callback. That callback deserializes a
 * WSResponse, maps its status to a result enum or bool and reports it. A successful register or
 * login fills User, Zipcode and Country from the payload, calls the caller's callback, then raises
 * LoggedIn. Logout raises LoggedOut before asking the manager to exit, and UpgradeToPremium and
 * GetUserData refresh the stored User.
 */
using System;
using Evolution.Social;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Evolution.Web;
using Newtonsoft.Json;
using UnityEngine;
using LoginResponse = Evolution.Webservice.Enums.LoginResponse;

namespace Evolution.Webservice.Consumers {
	public class UserAuthorization : WebConsumerBase, IUserAuthorization {
		/// <summary>
		/// Subscribers of LoggedOut; stays null while nobody is subscribed, so it is null-checked
		/// before being invoked in Logout.
		/// </summary>
		private Action _loggedOut;
		private string _userName;
		private int _userId;
		/// <summary>
		/// Subscribers of LoggedIn, invoked through OnLoggedIn after a successful register or
		/// login.
		/// </summary>
		private Action _loggedIn;

		/// <summary>
		/// Set only from the payload of a successful register or login.
		/// </summary>
		public string Country { get; private set; }

		/// <summary>
		/// Filled from a successful register or login payload, but callers may also overwrite it.
		/// </summary>
		public string Zipcode { get; set; }

		public UserAuthorization(IWebserviceManager manager)
			: base(manager) { }

		#region IUserAuthorization

		/// <summary>
		/// Explicit accessors store handlers in the private _loggedOut delegate, so only this class
		/// can raise the event.
		/// </summary>
		public event Action LoggedOut {
			add { _loggedOut += value; }
			remove { _loggedOut -= value; }
		}

		public event Action LoggedIn {
			add { _loggedIn += value; }
			remove { _loggedIn -= value; }
		}

		/// <summary>
		/// Holds the user built from the last successful register or login. UpgradeToPremium may
		/// replace it and GetUserData updates some of its fields in place.
		/// </summary>
		public User User { get; set; }

		/// <summary>
		/// Email registration: the request carries the Unity system language name (for example
		/// "English") and the manager's Version, marked as Standard auth. The email and password
		/// are also passed to Consume beside the JSON.
		/// </summary>
		public void RegisterUser(string username, string password, string email, string country, string zipCode,
			Action<RegistrationResponse> callback) {
			var version = _manager.Version;
			var request = new RegisterRequest(username, email, password, country, zipCode, Application.systemLanguage.ToString(),
				version, AuthentificationMethod.Standard);
			var json = JsonConvert.SerializeObject(request);
			_manager.Consume("register", json, email, password, json1 => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json1);
				// A response that deserializes to null reports Failed and returns before the
				// status switch.
				if (response == null) {
					Debug.LogError("USERAUTHORIZATION: Unable to deserialize response while registering");
					if (callback != null)
						callback(RegistrationResponse.Failed);
					return;
				}
				switch (response.code) {
					case StatusCode.OK:
							// response.data is serialized back to JSON and then deserialized,
							// turning the loosely typed payload into the RestModels.LoginResponse
							// model.
							var loginResponse =
								JsonConvert.DeserializeObject<RestModels.LoginResponse>(JsonConvert.SerializeObject(response.data));
							// Registration copies only Name, UserId and Rank; HasPremiumAccount
							// and Elo are not taken from this payload, unlike in Login.
							User = new User { Name = loginResponse.Name, UserId = loginResponse.UserId, Rank = loginResponse.Rank };
							Zipcode = loginResponse.Zipcode;
							Country = loginResponse.Country;
							// The caller's callback runs before OnLoggedIn, so it sees the result
							// first; both already see User, Zipcode and Country filled.
							if (callback != null)
								callback(RegistrationResponse.Success);
							OnLoggedIn();
						break;

					case StatusCode.NameAlreadyTaken:
						if (callback != null)
							callback(RegistrationResponse.NameAlreadyInUse);
						break;

					case StatusCode.PlayerAlreadyRegistered:
						if (callback != null)
							callback(RegistrationResponse.UserAlreadyRegistered);
						break;

					case StatusCode.InvalidZipcode:
						if (callback != null)
							callback(RegistrationResponse.InvalidZipcode);
						break;

					case StatusCode.NewerVersionRequired:
						if (callback != null)
							callback(RegistrationResponse.NewerVersionRequired);
						break;

					// Any status code not matched above is logged and reported as Failed.
					default:
						Debug.LogError("USERAUTHORIZATION: Something else went wrong while registering");
						if (callback != null)
							callback(RegistrationResponse.Failed);
						break;
				}
			});
		}

		/// <summary>
		/// Raises LoggedIn only when at least one handler is subscribed.
		/// </summary>
		private void OnLoggedIn() {
			if (_loggedIn != null)
				_loggedIn();
		}

		/// <summary>
		/// Facebook registration: the id replaces the email in the request and as Consume's first
		/// credential, and an empty string replaces the password. Response handling matches the
		/// email overload.
		/// </summary>
		public void RegisterUser(string username, string id, string country, string zipcode,
			Action<RegistrationResponse> callback) {
			var version = _manager.Version;
			var request = new RegisterRequest(username, id, country, zipcode, Application.systemLanguage.ToString(), version,
				AuthentificationMethod.Facebook);
			var json = JsonConvert.SerializeObject(request);

			_manager.Consume("register", json, id, "", json1 => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json1);
				if (response == null) {
					Debug.LogError("USERAUTHORIZATION: Unable to deserialize response while registering");
					if (callback != null)
						callback(RegistrationResponse.Failed);
					return;
				}
				switch (response.code) {
					case StatusCode.OK:
							var loginResponse =
											JsonConvert.DeserializeObject<RestModels.LoginResponse>(JsonConvert.SerializeObject(response.data));
							User = new User { Name = loginResponse.Name, UserId = loginResponse.UserId, Rank = loginResponse.Rank };
							Zipcode = loginResponse.Zipcode;
							Country = loginResponse.Country;
							if (callback != null)
								callback(RegistrationResponse.Success);
							OnLoggedIn();
						break;

					case StatusCode.NameAlreadyTaken:
						if (callback != null)
							callback(RegistrationResponse.NameAlreadyInUse);
						break;

					case StatusCode.PlayerAlreadyRegistered:
						if (callback != null)
							callback(RegistrationResponse.UserAlreadyRegistered);
						break;

					case StatusCode.InvalidZipcode:
						if (callback != null)
							callback(RegistrationResponse.InvalidZipcode);
						break;

					case StatusCode.NewerVersionRequired:
						if (callback != null)
							callback(RegistrationResponse.NewerVersionRequired);
						break;

					default:
						Debug.LogError("USERAUTHORIZATION: Something else went wrong while registering");
						if (callback != null)
							callback(RegistrationResponse.Failed);
						break;
				}
			});
		}

		/// <summary>
		/// Email login maps OK, PlayerNotFound and NewerVersionRequired; other codes and an
		/// undeserializable response report Failed, and only the latter is logged.
		/// </summary>
		public void Login(string email, string password, Action<LoginResponse> callback) {
			Debug.Log("Trying to sign in...");
			var version = _manager.Version;
			var json = JsonConvert.SerializeObject(new LoginRequest(email, password, version, AuthentificationMethod.Standard));

			_manager.Consume("login", json, email, password, json1 => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json1);
				if (response == null) {
					Debug.LogError("USERAUTHORIZATION: Unable to deserialize response");
					if (callback != null)
						callback(LoginResponse.Failed);
					return;
				}
				switch (response.code) {
					case StatusCode.OK:
							var loginResponse =
											JsonConvert.DeserializeObject<RestModels.LoginResponse>(JsonConvert.SerializeObject(response.data));
							// Unlike registration, login also copies HasPremiumAccount and Elo
							// into the new User.
							User = new User {
								Name = loginResponse.Name,
								UserId = loginResponse.UserId,
								Rank = loginResponse.Rank,
								HasPremiumAccount = loginResponse.HasPremiumAccount,
								Elo = loginResponse.Elo
							};
							Zipcode = loginResponse.Zipcode;
							Country = loginResponse.Country;
							if (callback != null)
								callback(LoginResponse.Success);
							OnLoggedIn();
						break;

					case StatusCode.PlayerNotFound:
						if (callback != null)
							callback(LoginResponse.PlayerNotFound);
						break;

					case StatusCode.NewerVersionRequired:
						if (callback != null)
							callback(LoginResponse.NewerVersionRequired);
						break;

					default:
						if (callback != null)
							callback(LoginResponse.Failed);
						break;
				}
			});
		}

		/// <summary>
		/// Facebook login sends the id as PlayerId with an empty password, both in the request and
		/// to Consume; result mapping matches the email login.
		/// </summary>
		public void Login(string id, Action<LoginResponse> callback) {
			var version = _manager.Version;
			var json = JsonConvert.SerializeObject(new LoginRequest(id, "", version, AuthentificationMethod.Facebook));
			_manager.Consume("login", json, id, "", json1 => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json1);
				if (response == null) {
					Debug.LogError("USERAUTHORIZATION: Unable to deserialize response");
					if (callback != null)
						callback(LoginResponse.Failed);
					return;
				}
				switch (response.code) {
					case StatusCode.OK:
							var loginResponse =
											JsonConvert.DeserializeObject<RestModels.LoginResponse>(JsonConvert.SerializeObject(response.data));
							User = new User {
								Name = loginResponse.Name,
								UserId = loginResponse.UserId,
								Rank = loginResponse.Rank,
                                HasPremiumAccount = loginResponse.HasPremiumAccount,
                                Elo = loginResponse.Elo
							};
							Zipcode = loginResponse.Zipcode;
							Country = loginResponse.Country;
							if (callback != null)
								callback(LoginResponse.Success);
							OnLoggedIn();
						break;

					case StatusCode.PlayerNotFound:
						if (callback != null)
							callback(LoginResponse.PlayerNotFound);
						break;

					case StatusCode.NewerVersionRequired:
						if (callback != null)
							callback(LoginResponse.NewerVersionRequired);
						break;

					default:
						if (callback != null)
							callback(LoginResponse.Failed);
						break;
				}
			});
		}

		/// <summary>
		/// Handlers of LoggedOut run before _manager.Exit is called.
		/// </summary>
		public void Logout() {
			if (_loggedOut != null)
				_loggedOut();
			_manager.Exit();
		}
        
        /// <summary>
        /// Posts the recipient id; on an "OK" status it reads the payload as a User and reports
        /// true.
        /// </summary>
        public void UpgradeToPremium(int recipient, Action<bool> callback)
        {
            var json = JsonConvert.SerializeObject(new UpgradeAccountRequest {UserId = recipient});
            _manager.Post("UpgradeAccount", json, json1 =>
            {
				var response = JsonConvert.DeserializeObject<WSResponse>(json1);
                // Success is judged by the status string, not the numeric code. Any other status,
                // or no response, reports false.
                if (response != null && response.status == "OK")
                {
                    var user = JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(response.data));
                    // The stored User is replaced only when it equals the returned one per
                    // User.Equals; for any other recipient it stays as it was.
                    if (User.Equals(user))
                        User = user;
                    if (callback != null)
                        callback(true);
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }, true);
        }

		/// <summary>
		/// Fetches fresh data for the manager's UserId rather than User.UserId; the callback is
		/// optional.
		/// </summary>
		public void GetUserData(Action<User> callback = null)
		{
			var request = JsonConvert.SerializeObject(new GetUserDataRequest(_manager.UserId));
			_manager.Post("GetUserData", request, json =>
			{
				var response = JsonConvert.DeserializeObject<WSResponse>(json);
				if (response != null && response.status == "OK")
				{
					var user = JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(response.data));
					// Only Elo, Rank and HasPremiumAccount are copied, so Name and UserId of the
					// existing User are kept.
					User.Elo = user.Elo;
					User.Rank = user.Rank;
					User.HasPremiumAccount = user.HasPremiumAccount;
					if (callback != null)
						callback(User);
				}
				else
				{
					// On failure the callback still receives the current, unchanged User, so the
					// caller gets the same kind of value either way.
					if (callback != null)
						callback(User);
				}
			}, true);
		}
		#endregion

	}
}
