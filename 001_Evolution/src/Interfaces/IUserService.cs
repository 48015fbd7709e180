/*
 * Account maintenance contract: change password, change zipcode with a ZipcodeChangeCode result,
 * and request a new password by email.
 */
using System;
using Evolution.Webservice.Enums;

namespace Evolution.Interfaces
{
	public interface IUserService
	{
		void ChangePassword(string oldPassword, string newPassword, Action<bool> callback);
		void ChangeZipcode(string country, string zipCode, Action<ZipcodeChangeCode> callBack);
		void SendNewPassword(string email, Action<bool> callback = null);
	}
}
