/*
 * Login outcomes, valued 0 to 3 in declaration order.
 */
namespace Evolution.Webservice.Enums
{
	public enum LoginResponse
	{
		Success,
		Failed,
		PlayerNotFound,
		NewerVersionRequired,
		/// <summary>
		/// Error, WrongUserNameOrPassword and WrongPassword all share Failed's value 1.
		/// </summary>
		Error = Failed,
		PlayerCouldNotBeFound = PlayerNotFound,
		Successfull = Success,
		WrongUserNameOrPassword = Failed,
		WrongPassword = Failed,
		UnknownUser = PlayerNotFound,
		WrongUserName = PlayerNotFound,
		UpdateRequired = NewerVersionRequired,
	}
}
