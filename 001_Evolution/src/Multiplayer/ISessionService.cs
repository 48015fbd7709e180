/*
 * Callback-based contract for the server calls behind multiplayer sessions: issuing and answering
 * challenges, fetching one or all sessions, updating sessions singly or in a batch, forfeiting,
 * reporting a question error, finding nearby players and finding a live match.
 */
using System;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;

namespace Evolution.Multiplayer
{
	public interface ISessionService<T> where T : IStateConverter
	{
		void ChallengeAnyUser(Action<ChallengeUserResponseCode> callback = null);
		void ChallengeUser(int opponentId, Action<ChallengeUserResponseCode> callback = null);
		/// <summary>
		/// language is "de" when the caller omits it.
		/// </summary>
		void GetGameSessionUpdate(int sessionId, string language = "de", Action<GameSessionResponse<T>> callback = null);
		void GetAllGameSessions(Action<GameSessionResponse<T>[]> callback = null);
		/// <summary>
		/// The search is by zipcode within a float radius, with maxUsers capping the count asked
		/// for.
		/// </summary>
		void FindPlayersInVicinity(string zipcode, float radius, int maxUsers,
			Action<GetPlayersInVicinityResponse> callback);
		void ReplyChallenge(int gameSessionId, bool reply, Action<GameSession<T>> callback);
		void UpdateSession(GameSession<T> session, Action<bool> callback);
		void BatchUpdateSessions(GameSession<T>[] sessions, Action<bool> callback);
		void ForfeitSession(int sessionId, Action callback = null);
		void ReportError(int questionId, Action callback = null);
		void FindLiveMatch(Action<GameSessionService<T>.FindLiveMatchResponse> callBack);
	}
}
