/*
 * Player-facing session states with fixed values 0 to 10; members after Draw are aliases, such as
 * Inactive equal to Unknown, 0.
 */
namespace Evolution.Webservice.Enums
{
	public enum SessionStatus
	{
		Unknown = 0,
		Timeout = 1,
		Rejected = 2,
		WaitingForAgreement = 3,
		WaitingForOpponentsTurn = 4,
		UsersTurn = 5,
		UserGaveUp = 6,
		OpponentGaveUp = 7,
		Won = 8,
		Lost = 9,
		Draw = 10,
		Inactive = Unknown,
		TimedOut = Timeout,
		WaitingForOpponentTurn = WaitingForOpponentsTurn,
		WaitingForUsersTurn = UsersTurn,
		SelfGaveUp = UserGaveUp
	};
}
