/*
 * Sends password changes, zipcode changes and new-password link requests to the webservice. Each
 * serializes a request model, using the manager's UserId where one is needed, and reports the
 * parsed WSResponse through an optional callback.
 */
using System;
using System.Security.Policy;
using Evolution.Social;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Evolution.Web;
using Newtonsoft.Json;
using UnityEngine;

namespace Evolution.Webservice.Consumers {
	public class UserService : WebConsumerBase, Evolution.Interfaces.IUserService {
		public UserService(IWebserviceManager manager)
			: base(manager) { }
		#region IUserService

		public void ChangePassword(string oldPassword, string newPassword, Action<bool> callback) {
			var request = JsonConvert.SerializeObject(new ChangePasswordRequest(_manager.UserId, oldPassword, newPassword));
			_manager.Post("ChangePassword", request, json => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json);
				// Reports true only when the status string is "OK".
				if (callback != null)
					callback(response.status == "OK");
			}, true);
		}


		public void ChangeZipcode(string country, string zipCode, Action<ZipcodeChangeCode> callBack) {
			var request = JsonConvert.SerializeObject(new ChangeZipcodeRequest(_manager.UserId, country, zipCode));
			_manager.Post("ChangeZipcode", request, json => {
				try {
					var response = JsonConvert.DeserializeObject<WSResponse>(json);
					// The numeric server code is cast straight to ZipcodeChangeCode; a C# enum
					// cast does no range check, so an unlisted code passes through as an unnamed
					// enum value.
					var code = (ZipcodeChangeCode) response.code;
					if (callBack != null)
						callBack(code);
				}
				catch (Exception ex) {
					Debug.LogError(ex);
					if (callBack != null)
						callBack(ZipcodeChangeCode.Invalid);
				}
			},true);

		}

		#endregion


		/// <summary>
		/// Goes through Consume instead of Post and sends only the email, with no user id.
		/// </summary>
		public void SendNewPassword(string email, Action<bool> callback = null) {
			var request = JsonConvert.SerializeObject(new SendNewPasswordRequest(email));
			_manager.Consume("SendNewPaswdLink", request, json => {
				var response = JsonConvert.DeserializeObject<WSResponse>(json);
				if (response.status == "OK") {
					if (callback != null)
						callback(true);
				}
				else {
					if (callback != null)
						callback(false);
				}
			},true);
		}
	}
}
