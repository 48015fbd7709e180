namespace Evolution.Webservice.Enums
{
	/// <summary>
	/// Values are explicit and fixed, so they must stay in step with the server codes.
	/// </summary>
	public enum ChallengeUserResponseCode
	{
		Unknown = -2,
		Failed = -1,
		OK = 0,
		SessionAlreadyRunning = 6000,
		OpponentNotFound = 6001
	};
}
