/*
 * Result codes for a request to challenge another player.
 */
namespace Evolution.Webservice.Enums
{
	public enum ChallengeUserResponseCode
	{
		/// <summary>
		/// Distinct values are only -2, -1, 0, 6000 and 6001; every later member is an alias of one
		/// of them.
		/// </summary>
		Unknown = -2,
		Failed = -1,
		OK = 0,
		SessionAlreadyRunning = 6000,
		OpponentNotFound = 6001,
		None = Failed,
		Error = Failed,
		REQUEST_FAILED = Failed,
		NoError = OK,
		Success = OK,
		SUCCEEDED = OK,
		AlreadyOpenSession = SessionAlreadyRunning,
		THERE_IS_ALREADY_A_SESSION = SessionAlreadyRunning,
		UserNotFound = OpponentNotFound,
		USER_NOT_FOUND = OpponentNotFound,
	};
}
