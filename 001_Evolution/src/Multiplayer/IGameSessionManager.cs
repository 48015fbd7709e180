/*
 * Contract for tracking a player's multiplayer game sessions in an int-keyed dictionary with one
 * active session, refreshing them on demand or periodically, sending challenges, answers and
 * forfeits, and raising events for incoming challenges, changed, refreshed or finished sessions
 * and a switch of active session.
 */
using System;
using System.Collections.Generic;
using Evolution.Webservice.Enums;

namespace Evolution.Multiplayer
{
	/// <summary>
	/// T must implement IStateConverter, so each session's payload can report final scores and
	/// derive a SessionStatus.
	/// </summary>
	public interface IGameSessionManager<T> where T : IStateConverter
	{
		Dictionary<int, GameSession<T>> GameSessions { get; }
		GameSession<T> GameSession { get; set; }

		event Action<GameSession<T>> ChallengeReceived;
		event Action<Dictionary<int, GameSession<T>>> SessionsChanged;
		event Action<Dictionary<int, GameSession<T>>> SessionsRefreshed;
		event Action<List<int>> SessionsOver; //(sessions over)
		event Action<GameSession<T>, GameSession<T>> ActiveSessionChanged; //(last,new)
		GameSession<T> GetGameSession(int id);

		/// <summary>
		/// StartRefreshing and StopRefreshing bracket periodic updates, while RefreshNow asks for
		/// one update straight away.
		/// </summary>
		void StartRefreshing();
		void StopRefreshing();
		void RefreshNow();
		void RespondToRequest(int sessionId, bool acceptChallenge, Action callback = null);
		void ChallengeUser(int playerId, Action<ChallengeUserResponseCode> callback = null);
		void ChallengeRandomUser(Action<ChallengeUserResponseCode> callback = null);
		void ForfeitMatch(int sessionId, Action callback = null);
		void RemoveSessions(IEnumerable<GameSession<T>> sessions);
		/// <summary>
		/// language is "de" when the caller omits it.
		/// </summary>
		void GetSessionUpdate(int sessionId, string language = "de", Action<GameSession<T>> callback = null);
		System.Collections.IEnumerator Refresh();
		void DoRefresh(Action<bool> callbackAction = null);
		void Synchronize(Action<bool> callBack = null);
		void Initialize();
		void Clear();
		void CacheSession(GameSession<T> session);
		void OnGameSessionsReceived(List<GameSessionResponse<T>> gameSessionResponses);
		void CheckForIncomingChallenges();
		void CheckForFinishedSessions();
		void UpdateLastSyncTimestamp();
	}
}
