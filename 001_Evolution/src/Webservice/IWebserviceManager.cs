/*
 * Contract for the central web service connection: it holds the server url, version, connection
 * and the logged-in user's identity, and sends named method calls with string data, answering
 * through string callbacks.
 */
using System;
using Evolution.Web;

namespace Evolution.Webservice  
{
	public interface IWebserviceManager  
	{
		string Url { get; }
		string Version { get; }
		EvoHttpConnection Connection { get; }
		int UserId { get; }
		string Email { get; }
		string SessionId { get; }
		string Username { get; }

		void InitConnection();
		/// <summary>
		/// haltOnError is true when the caller omits it.
		/// </summary>
		void Consume(string methodName, string data, Action<string> callback = null, bool haltOnError = true);
		void Consume(string methodName, string data, string email, string password, Action<string> callback = null);
		void Post(string methodName, string data, Action<string> callback = null, bool haltOnError = true);
		void OnPostLogin(string json, Action<string> callback);
		int GetNormalizedTime();
		int GetUnixTime();
		void Exit();
	}
}
