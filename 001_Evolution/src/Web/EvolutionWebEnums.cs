/*
 * Server status codes and a flag set of form validation errors.
 */
namespace Evolution.Web
{
	public enum StatusCode
	{
		OK = 0,
		StatusCodeOk = OK,
		// User errors
		PlayerNotLoggedInOrTimeout = 3, 
		PlayerNotFound = 100,
		NameAlreadyTaken = 101,			
		PlayerAlreadyRegistered = 102,
		InvalidZipcode = 110,

		// Other errors
		NewerVersionRequired = 112,
		HarvestableNotExistent = 330,
		SessionTimeOut = 400,
	};

	/// <summary>
	/// Flags start at 1 &lt;&lt; 1, so value 1 is unused; InvalidUsername | InvalidEmail is 2 | 4 =
	/// 6, and Success is 0, the empty set.
	/// </summary>
	[System.Flags]
	public enum Validation
	{
		Success = 0,
		InvalidUsername = 1 << 1,
		InvalidEmail = 1 << 2,
		InvalidPassword = 1 << 3,
		InvalidValidationPassword = 1 << 4,
		NoError = Success,
		Pass = Success,
		InvalidValidation = InvalidValidationPassword,
		Ok = Success,
		Valid = Success,
	};
}
