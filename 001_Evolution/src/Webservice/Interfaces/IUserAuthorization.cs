/*
 * Contract for account registration and login, by email and password or by a single id, with
 * logout, login and logout events, the current user and location, and a premium upgrade.
 */
using System;
using Evolution.Social;
using Evolution.Webservice.Enums;

namespace Evolution.Webservice.Interfaces
{
	public interface IUserAuthorization
	{
		void RegisterUser(string username, string password, string email, string country, string zipCode, Action<RegistrationResponse> callback);
		/// <summary>
		/// This overload takes an id in place of a password and email, pairing with Login(string
		/// id).
		/// </summary>
		void RegisterUser(string username, string id, string country, string zipcode, Action<RegistrationResponse> callback);
        void Login(string email, string password, Action<LoginResponse> callback);
        void Login(string id, Action<LoginResponse> callback);
		void Logout();

		event Action LoggedOut;
		event Action LoggedIn;
		string Zipcode { get; set; }
		User User { get; set; }
		string Country { get; }
	    void UpgradeToPremium(int recipient, Action<bool> callback);
		void GetUserData(Action<User> callback = null);
	}
}
