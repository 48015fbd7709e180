/*
 * Game-specific session state that reports each side's final score and turns a GameSessionStatus
 * plus give-up and turn flags into a SessionStatus.
 */
using Evolution.Webservice.Enums;

namespace Evolution.Multiplayer
{
	public interface IStateConverter
	{
		int GetFinalScore(bool isOpponent);
		bool PlayedTillEnd { get; }
		SessionStatus GetStatus(GameSessionStatus status, bool userHasGivenUp, bool opponentHasGivenUp, bool isMyTurn);
	}
}
