/*
 * Login body that UserAuthorization builds for both email and Facebook login, where a Facebook
 * login puts the id in PlayerId and leaves Password empty.
 */
using System;
using Evolution.Webservice.Enums;

namespace Evolution.Webservice.RestModels {
    
	[Serializable]
	public class LoginRequest {
		public string PlayerId;
		public string Password;
		public string ClientVersion;
	    public int AuthMethod { get; private set; }

	    public LoginRequest(string playerId, string password, string clientVersion, AuthentificationMethod authentificationMethod) {
		    PlayerId = playerId;
			Password = password;
		    ClientVersion = clientVersion;
		    // The enum is stored as an int, so the JSON carries a number; the private setter does
		    // not stop serialization.
		    AuthMethod = (int)authentificationMethod;
	    }
    }
}
