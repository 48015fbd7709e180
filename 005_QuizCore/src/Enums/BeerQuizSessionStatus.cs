namespace QuizCore.Enums
{
	/// <summary>
	/// The order of values matters: the default value is Unknown, and code that stores these values
	/// as numbers depends on it.
	/// </summary>
	public enum BeerQuizSessionStatus
	{
		/// <summary>
		/// Unknown state
		/// </summary>
		Unknown,
		Invalid = Unknown,
		/// <summary>
		/// Game session has timed out
		/// </summary>
		Timeout,
		/// <summary>
		/// Challengee has rejected the challenge
		/// </summary>
		Rejected,
		/// <summary>
		/// Waiting for challengee to accept / reject the challenge
		/// </summary>
		WaitingForAgreement,
		/// <summary>
		/// User has played (but their opponent hasn't). Waiting for for opponent to play
		/// </summary>
		WaitingForOpponentsTurn,
		OpponentsTurn = WaitingForOpponentsTurn,
		/// <summary>
		/// Waiting for current player to play current round
		/// </summary>
		UsersTurn,
		/// <summary>
		/// Current player has given up
		/// </summary>
		UserGaveUp,
		/// <summary>
		/// Opponent has given up
		/// </summary>
		OpponentGaveUp,
		/// <summary>
		/// Current user won the game
		/// </summary>
		Won,
		/// <summary>
		/// Current user lost the game
		/// </summary>
		Lost,
		/// <summary>
		/// The game ended up being a draw
		/// </summary>
		Draw,
		TimeOut = Timeout,
		WaitingForOpponentAccept = WaitingForAgreement,
		WaitingForOpponentTurn = WaitingForOpponentsTurn,
		YourTurn = UsersTurn,
		UserHasGivenUp = UserGaveUp,
		WonPlayedOut = Won,
		Drawn = Draw,
	}
}
