/*
 * Contract for the client object that keeps the player's quiz sessions in a dictionary keyed by
 * int and tells listeners when they change. Callers can start or stop refreshing or force one.
 * They can challenge a given or random player, optionally with a category filter, answer or
 * forfeit a challenge, and fetch one session's update. Events report incoming challenges, changed
 * or refreshed session sets, sessions that are over (as a list of ints), download failures and low
 * disk space.
 */
using System;
using Evolution.Webservice.Enums;
using QuizCore.Game;
using QuizCore.Webservice.RestModels;
using System.Collections.Generic;

namespace QuizCore.Game
{
    public interface IBeerQuizSessionManager
    {
        Dictionary<int, BeerQuizSession> GameSessions { get; }

        event Action<Game.BeerQuizSession> ChallengeReceived;
        event Action<Dictionary<int, BeerQuizSession>> SessionsChanged;
        event Action<Dictionary<int, BeerQuizSession>> SessionsRefreshed;
        event Action<List<int>> SessionsOver;
        event Action DownloadFailed;
        event Action InsufficientDiskSpace;

        bool IsSynchronizing { get; }

        QuizCore.Game.BeerQuizSession GetGameSession(int id);
        void StartRefreshing();
        void StopRefreshing();
        void RefreshNow();
        void RespondToRequest(int sessionId, bool acceptChallenge, Action callback = null);
        /// <summary>
        /// When language is omitted, "de" is used.
        /// </summary>
        void GetSessionUpdate(int sessionId, string language = "de", Action<QuizCore.Game.BeerQuizSession> callback = null);

        /// <summary>
        /// Refresh returns an IEnumerator for a caller to step through. DoRefresh instead reports
        /// its outcome through an Action&lt;bool&gt;.
        /// </summary>
        System.Collections.IEnumerator Refresh();
        void DoRefresh(Action<bool> callbackAction = null);
        void OnGameSessionsReceived(List<QuizCore.Webservice.RestModels.GameSessionResponse> gameSessionResponses);
        void CheckForIncomingChallenges();
        void Synchronize(Action<bool> callBack);
        void CacheSession(QuizCore.Game.BeerQuizSession s);
        void ChallengeUser(int playerId, Action<ChallengeUserResponseCode> callback = null);
        void ChallengeUser(int playerId, string categoryFilter, Action<ChallengeUserResponseCode> callback = null);
        void ChallengeRandomUser(Action<ChallengeUserResponseCode> callback = null);
        void ChallengeRandomUser(string categoryFilter, Action<ChallengeUserResponseCode> callback = null);
        void ForfeitMatch(int sessionId, Action callback = null);
        void RemoveSessions(IEnumerable<BeerQuizSession> sessions);
    }
}
