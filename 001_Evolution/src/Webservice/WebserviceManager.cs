/*
 * Keeps the player's session and sends webservice calls through an EvoHttpConnection created on a
 * persistent GameObject. Consume and Post wrap a method name and JSON text with the current
 * SessionId and PlayerId, as URL query parameters or form fields. The Consume overload taking
 * email and password sends a login post, and OnPostLogin parses its reply to store the session,
 * the user details and the server clock offset. Calls made before a successful login carry "-1"
 * and "NotSet", and Exit restores those defaults.
 */
using System;
using Evolution.Web;
using UnityEngine;
using Newtonsoft.Json;

namespace Evolution.Webservice
{
    public class WebserviceManager : IWebserviceManager
    {
        public int UserId { get { return _userId; } }
        public string Email { get { return _email; } }
        public string SessionId { get { return _sessionId; } }
        public string Username { get { return _username; } }

        public string Url { get { return _serviceUrl; } }
        public string Version { get; private set; }

        public EvoHttpConnection Connection { get { return _connection; } }

        EvoHttpConnection _connection;
        readonly string _serviceUrl;

        private string _sessionId = "-1";
        /// <summary>
        /// Sent as the PlayerId parameter, so the server identifies the player by email rather than
        /// by _userId.
        /// </summary>
        private string _email = "NotSet";
        private int _userId = -1;
        private string _username;
		/// <summary>
		/// Server Unix time minus local Unix time at login, in seconds; for example, server 1000
		/// and local 990 give 10.
		/// </summary>
		private int _timeDelta;

        private Action _connectionLost;

        public WebserviceManager(string serviceUrl, String clientVersion)
        {
            Version = clientVersion;
            _serviceUrl = serviceUrl;
            InitConnection();
        }

        public void InitConnection()
        {
			// DontDestroyOnLoad keeps the connection and its queue alive across scene loads. Each
			// call creates another GameObject and replaces _connection.
			var go = new GameObject("HttpConnection");
			_connection = go.AddComponent<EvoHttpConnection>();
			_connection.TimeOutUpdateTime = 0.2f;
			_connection.Timeout = 4f;
			UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public void Consume(string methodName, string data, Action<string> callback = null, bool haltOnError = true)
        {
            // Only the JSON text is escaped, and EscapeUriString leaves reserved characters such
            // as '&' and '=' as they are.
            data = Uri.EscapeUriString(data);
            var url = string.Format("{0}?SessionId={1}&PlayerId={2}&method={3}&jsonstring={4}",
                _serviceUrl, _sessionId, _email, methodName, data);

            Debug.Log(url);

            // Starting Attempts at 5 uses up part of the retry budget counted against the
            // connection's MaxAttempts.
            _connection.Get(new EvoHttpRequest
            {
                Attempts = 5,
                CallBackAction = callback,
                HaltOnError = haltOnError,
                Url = url
            });
        }

		/// <summary>
		/// Sends the same four fields as Consume, but as a form body, so the data needs no URL
		/// escaping.
		/// </summary>
		public void Post(string methodName, string data, Action<string> callback = null, bool haltOnError = true)
        {
			var url = _serviceUrl;

			var payload = new System.Collections.Generic.Dictionary<string, string>
			{
				{ "SessionId" , _sessionId },
				{ "PlayerId" , _email },
				{ "method" , methodName },
				{ "jsonstring" , data } 
			};

            _connection.Post(new EvoHttpPostRequest
            {
                Attempts = 5,
                CallBackAction = callback,
                HaltOnError = haltOnError,
				Url = url,
				Payload = payload 
            });
        }

        /// <summary>
        /// The login call uses the given email as PlayerId instead of the stored one, and the
        /// caller's callback runs only after OnPostLogin has updated the session.
        /// </summary>
        public void Consume(string methodName, string data, string email, string password,
            Action<string> callback = null)
        {
            var payload = new System.Collections.Generic.Dictionary<string, string>
            {
                { "SessionId" , _sessionId },
                { "PlayerId" , email },
                { "method" , methodName },
                { "jsonstring" , data },
                { "Password" , password }
            };

            // The logged line leaves out the data and password fields.
            Debug.Log(string.Format("{0}?SessionId={1}&PlayerId={2}&method={3}",
                _serviceUrl, _sessionId, email, methodName));

            EvoHttpPostRequest request = new EvoHttpPostRequest()
            {
                Attempts = 5,
                HaltOnError = true,
                Url = _serviceUrl,
                Payload = payload
            };

            // Chaining OnPostLogin stores the session before the caller's callback sees the reply;
            // the callback receives the raw JSON whatever the code.
            request.CallBackAction += json => OnPostLogin(json, callback);

            _connection.Post(request);
        }

        /// <summary>
        /// Because WSResponse.data is typed as object, an OK reply's data is re-serialized and
        /// deserialized as LoginResponse. Any other code leaves the session unchanged.
        /// </summary>
        public void OnPostLogin(string json, Action<string> callback)
        {
            WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json);
            if (response.code == StatusCode.OK)
            {
                var loginResponse = JsonConvert.DeserializeObject<Evolution.Webservice.RestModels.LoginResponse>(JsonConvert.SerializeObject(response.data));
                if (loginResponse != null)
                {
                    Debug.Log("Setting userId: " + loginResponse.UserId);
                    _sessionId = loginResponse.SessionId;
                    _email = loginResponse.Email;
                    _userId = loginResponse.UserId;
                    _username = loginResponse.Name;

                    _timeDelta = response.servertime - GetUnixTime();
                }
                else
                {
                    Debug.LogError("Failed to deserialize response data");
                }
            }

            if (callback != null) callback(json);
        }

        /// <summary>
        /// Estimates the current server time from local time; before a login the offset is 0, so
        /// the result is plain local Unix time.
        /// </summary>
        public int GetNormalizedTime()
        {
            return GetUnixTime() + _timeDelta;
        }

        public int GetUnixTime()
        {
            // Whole seconds since the Unix epoch, truncated by the int cast.
            return (int) DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Resets only the session id and email; _userId, _username and _timeDelta keep their last
        /// values.
        /// </summary>
        public void Exit()
        {
            _email = "NotSet";
            _sessionId = "-1";
        }
    }
}
