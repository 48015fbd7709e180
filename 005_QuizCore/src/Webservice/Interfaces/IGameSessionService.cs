/*
 * Contract that GameSessionService implements for the quiz's session web calls: challenges,
 * session fetches, challenge replies, updates, forfeits, nearby-player search and question error
 * reports. Every result comes back through a callback rather than a return value. The CallbackOne,
 * CallbackList, CallbackBool and CallbackVoid aliases name the delegate types.
 */
using System;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;
using QuizCore.Game;
using CallbackPlayersInVicinity = System.Action<Evolution.Webservice.RestModels.GetPlayersInVicinityResponse>;
using CallbackVoid = System.Action;
using CallbackBool = System.Action<bool>;
using CallbackOne = System.Action<QuizCore.Webservice.RestModels.GameSessionResponse>;
using CallbackList = System.Action<QuizCore.Webservice.RestModels.GameSessionResponse[]>;

namespace QuizCore.Webservice.Interfaces
{
    public interface IGameSessionService
    {
        void ChallengeAnyUser(Action<ChallengeUserResponseCode> callback = null);
        void ChallengeAnyUser(string filter, Action<ChallengeUserResponseCode> callback = null);
        void ChallengeUser(int opponentId, Action<ChallengeUserResponseCode> callback = null);
        void ChallengeUser(int opponentId, string filter, Action<ChallengeUserResponseCode> callback = null);
        void GetGameSessionUpdate(int sessionId, string language = "de", CallbackOne callback = null);
        void GetAllGameSessions(CallbackList callback = null, string language = "de");
        void FindPlayersInVicinity(string zipcode, float radius, int maxUsers, CallbackPlayersInVicinity callback);
        /// <summary>
        /// The "de" default applies only to calls made through this interface, because
        /// GameSessionService.ReplyChallenge declares no default.
        /// </summary>
        void ReplyChallenge(int gameSessionId, bool reply, Action<GameSession> callback, string language = "de");
        /// <summary>
        /// GameSessionService requires session to be a BeerQuizSession.
        /// </summary>
        void UpdateSession(GameSession session, CallbackBool callback);
        void BatchUpdateSessions(GameSession[] sessions, CallbackBool callback);
        void ForfeitSession(int sessionId, CallbackVoid callback = null);
        void ReportError(int questionId, CallbackVoid callback = null);
    }
}
