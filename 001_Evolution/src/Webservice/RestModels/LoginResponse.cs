/*
 * Payload of a successful login or registration. UserAuthorization copies Name, UserId, Rank,
 * Zipcode and Country from it, and on login also HasPremiumAccount and Elo.
 */
using System;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evolution.Webservice.RestModels {
	[Serializable]
	public class LoginResponse {
		public string Email;
		public string SessionId;
		public string Name;
		public string Password;
		public int UserId;
		public string Zipcode;
	    public string Country;
	    public int Rank;
        public bool HasPremiumAccount;
        public int Elo;
		[JsonConstructor]
		public LoginResponse() {
		}
	}
}
