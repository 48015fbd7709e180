/*
 * An immutable registration payload built by one of two constructors. One is for sign-up with an
 * external id and leaves Email and Password null; the other is for email-and-password sign-up and
 * leaves Id null. Both store the authentication method's integer value in AuthMethod.
 */
using Evolution.Webservice.Enums;

namespace Evolution.Webservice.RestModels
{
    class RegisterRequest
    {
        public string PlayerName { get; private set; }
        public string Password { get; private set; }
        public string Email { get; private set; }
        public string Id { get; private set; }
        public string Country { get; private set; }
        public string Zipcode { get; private set; }
        public string DeviceLanguage { get; private set; }
        public int AuthMethod { get; private set; }
        public string ClientVersion { get; private set; }

        //Constructor for facebook authentification
        public RegisterRequest(string playerName, string id, 
            string country, string zipcode, string deviceLanguage, string clientVersion,
            AuthentificationMethod authentificationMethod = AuthentificationMethod.Facebook)
        {
            PlayerName = playerName;
            Id = id;
            Country = country;
            Zipcode = zipcode;
            DeviceLanguage = deviceLanguage;
            // The enum is stored as an int, so the payload carries the method's number rather than
            // its name.
            AuthMethod = (int)authentificationMethod;
            ClientVersion = clientVersion;
        }

        /// <summary>
        /// Takes one more string parameter than the first constructor, which keeps overload
        /// resolution unambiguous when the method argument is left out.
        /// </summary>
        public RegisterRequest(string playerName, string email, string password,
            string country, string zipcode, string deviceLanugage, string clientVersion,
            AuthentificationMethod authentificationMethod = AuthentificationMethod.Standard)
        {
            this.PlayerName = playerName;
            this.Email = email;
            this.Password = password;
            this.Country = country;
            this.Zipcode = zipcode;
            this.DeviceLanguage = deviceLanugage;
            this.AuthMethod = (int)authentificationMethod;
            this.ClientVersion = clientVersion;
        }
    }
}
