/*
 * Sends the quiz's session requests to the web service and turns the replies into typed results.
 * Each method fills a request model, serializes it to JSON with Json.NET and passes it with an
 * endpoint name and a handler to _manager.Consume, or to _manager.Post for session updates. Every
 * handler first reads the reply as a WSResponse. Challenge calls map its status string to
 * ChallengeUserResponseCode, session and vicinity calls re-read its data field as a typed model,
 * update calls report whether the code is OK, and forfeit and error reports only signal that a
 * reply came. Every callback is invoked with ?., so null callbacks are accepted.
 */
using System;
using Evolution.Common;
using QuizCore.Game;
using QuizCore.Webservice.Interfaces;
using QuizCore.Webservice.RestModels;

using CallbackPlayersInVicinity = System.Action<Evolution.Webservice.RestModels.GetPlayersInVicinityResponse>;
using CallbackVoid = System.Action;
using CallbackBool = System.Action<bool>;
using CallbackOne = System.Action<QuizCore.Webservice.RestModels.GameSessionResponse>;
using CallbackList = System.Action<QuizCore.Webservice.RestModels.GameSessionResponse[]>;
using Newtonsoft.Json;
using Evolution;
using Evolution.Web;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;

namespace QuizCore.Webservice.Consumers
{
    public class GameSessionService : WebConsumerBase, IGameSessionService
    {
        /// <summary>
        /// The _manager that every method uses is inherited from WebConsumerBase, which receives it
        /// here.
        /// </summary>
        public GameSessionService(IWebserviceManager manager) : base(manager)
        {
        }

        /// <summary>
        /// The request carries only the challenger id, taken from _manager.UserId. A reply status
        /// that fails to parse reaches the callback as Unknown.
        /// </summary>
        public void ChallengeAnyUser(Action<ChallengeUserResponseCode> callback = null)
        {
            ChallengeUserRequest request = new ChallengeUserRequest { ChallengerId = _manager.UserId.ToString() };
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("challengeanyuser", json, jsonStr =>
            {

                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);
                ChallengeUserResponseCode responseEnum = default(ChallengeUserResponseCode);
                if (EnumX.TryParse(response.status, true, out responseEnum))
                {
                    callback?.Invoke(responseEnum);
                }
                else
                {
                    callback?.Invoke(ChallengeUserResponseCode.Unknown);
                }
            }, true);
        }

        /// <summary>
        /// Works like the overload above, but also sends Filter and calls the with-filter endpoint.
        /// </summary>
        public void ChallengeAnyUser(string filter, Action<ChallengeUserResponseCode> callback = null)
        {
            ChallengeUserRequest request = new ChallengeUserRequest { ChallengerId = _manager.UserId.ToString(), Filter = filter };
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("challengeanyuserwithfilter", json, jsonStr =>
            {
                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);
                ChallengeUserResponseCode responseEnum = default(ChallengeUserResponseCode);

                if (EnumX.TryParse(response.status, true, out responseEnum))
                {
                    callback?.Invoke(responseEnum);
                }
                else
                {
                    callback?.Invoke(ChallengeUserResponseCode.Unknown);
                }
            }, true);
        }


        /// <summary>
        /// Both ids are sent as strings, converted from _manager.UserId and opponentId.
        /// </summary>
        public void ChallengeUser(int opponentId, Action<ChallengeUserResponseCode> callback = null)
        {
            ChallengeUserRequest request = new ChallengeUserRequest { ChallengerId = _manager.UserId.ToString(), OpponentId = opponentId.ToString() };
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("challengeuser", json, jsonStr =>
            {

                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);
                ChallengeUserResponseCode responseEnum = default(ChallengeUserResponseCode);
                if (EnumX.TryParse(response.status, true, out responseEnum))
                {
                    callback?.Invoke(responseEnum);
                }
                else
                {
                    callback?.Invoke(ChallengeUserResponseCode.Unknown);
                }
            }, true);
        }

        /// <summary>
        /// Works like the overload above, but adds Filter and uses the with-filter endpoint.
        /// </summary>
        public void ChallengeUser(int opponentId, string filter, Action<ChallengeUserResponseCode> callback = null)
        {
            ChallengeUserRequest request = new ChallengeUserRequest { ChallengerId = _manager.UserId.ToString(), OpponentId = opponentId.ToString(), Filter = filter };
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("challengeuserwithfilter", json, jsonStr =>
            {
                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);
                ChallengeUserResponseCode responseEnum = default(ChallengeUserResponseCode);
                if (EnumX.TryParse(response.status, true, out responseEnum))
                {
                    callback?.Invoke(responseEnum);
                }
                else
                {
                    callback?.Invoke(ChallengeUserResponseCode.Unknown);
                }
            }, true);
        }

        /// <summary>
        /// The request carries the session id, the language and the numeric user id.
        /// </summary>
        public void GetGameSessionUpdate(int sessionId, string language = "de", Action<GameSessionResponse> callback = null)
        {
            GetSessionRequest request = new GetSessionRequest { Language = language, SessionId = sessionId, UserId = _manager.UserId };
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("getsessionupdate", json, jsonStr =>
            {
                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);

                // data is written back to JSON and read again as GameSessionResponse, converting
                // whatever shape Json.NET gave it. If data is null this yields null, which the
                // callback then receives.
                GameSessionResponse gameSessionResponse = JsonConvert.DeserializeObject<GameSessionResponse>(JsonConvert.SerializeObject(response.data));

                callback?.Invoke(gameSessionResponse);
            }, true
            );
        }

        public void GetAllGameSessions(Action<GameSessionResponse[]> callback = null, string language = "de")
        {
            // UserId is a string in this request, while GetSessionRequest takes an int.
            GetAllGameSessionsRequest request = new GetAllGameSessionsRequest
            {
                UserId = _manager.UserId.ToString(),
                Language = language
            };

            string json = JsonConvert.SerializeObject(request);

            // Unlike the other Consume calls here, this one passes false as the last argument.
            _manager.Consume("getallsessions", json, jsonStr =>
            {
                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);

                GetAllGameSessionsResponse sessionsResponse = JsonConvert.DeserializeObject<GetAllGameSessionsResponse>(JsonConvert.SerializeObject(response.data));
                // A reply without data (an error) hands null to the callback.
                callback?.Invoke(sessionsResponse?.Sessions);
            }, false);
        }

        public void FindPlayersInVicinity(string zipcode, float radius, int maxUsers, CallbackPlayersInVicinity callback)
        {
            GetPlayersInVicinityRequest request = new GetPlayersInVicinityRequest(zipcode, radius, _manager.UserId, maxUsers);
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("getUsersInRadius", json, jsonStr =>
            {
                WSResponse response =
                    JsonConvert.DeserializeObject<WSResponse>(jsonStr);
                // Only an OK code yields the parsed result. Any other code gives the callback
                // null, so callers must handle null.
                if (response.code == StatusCode.StatusCodeOk)
                {
                    GetPlayersInVicinityResponse getPlayersInVicinityResponse =
                        JsonConvert.DeserializeObject<GetPlayersInVicinityResponse>(
                            JsonConvert.SerializeObject(response.data));

                    callback?.Invoke(getPlayersInVicinityResponse);
                }
                else
                {
                    callback?.Invoke(null);
                }
            }, true);
        }

        public void ReplyChallenge(int gameSessionId, bool reply, Action<GameSession> callback, string language)
        {
            AnswerChallengeRequest request = new AnswerChallengeRequest
            {
                UserId = _manager.UserId,
                Language = language,
                Reply = reply,
                SessionId = gameSessionId
            };

            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("replychallengerequest", json, jsonStr =>
            {
                WSResponse response = JsonConvert.DeserializeObject<WSResponse>(jsonStr);

                GameSessionResponse gameSessionResponse = JsonConvert.DeserializeObject<GameSessionResponse>(JsonConvert.SerializeObject(response.data));

                // The reply is wrapped in a BeerQuizSession whether the challenge was accepted or
                // declined; a reply without data (an error) hands null to the callback.
                BeerQuizSession s = gameSessionResponse != null ? new BeerQuizSession(gameSessionResponse) : null;
                callback?.Invoke(s);
            }, true);
        }


        public void UpdateSession(GameSession session, Action<bool> callback)
        {
            Evolution.EVODebug.GaltaRio.Logger.Info("Updating Session: " + session.Id);
            // The cast throws InvalidCastException unless session is a BeerQuizSession.
            UpdateSessionRequest request = new UpdateSessionRequest { GameSession = (BeerQuizSession)session };
            string json = JsonConvert.SerializeObject(request);

            // Sent with Post rather than Consume. The callback receives whether the reply's code
            // is OK.
            _manager.Post("updatesession", json,
                jsonStr =>
                {
                    callback?.Invoke(JsonConvert.DeserializeObject<WSResponse>(jsonStr).code == StatusCode.StatusCodeOk);
                }, true);
        }
        public void BatchUpdateSessions(GameSession[] sessions, Action<bool> callback)
        {
            // A null or empty array reports success to the callback without contacting the server.
            if (sessions == null || sessions.Length == 0)
            {
                callback?.Invoke(true);
                return;
            }

            // Each item is cast, so any GameSession[] holding BeerQuizSession items is sent.
            BatchUpdateSessionRequest request = new BatchUpdateSessionRequest { GameSessions = Array.ConvertAll(sessions, s => (BeerQuizSession)s) };
            string json = JsonConvert.SerializeObject(request);

            _manager.Post("updatesessions", json,
                jsonStr =>
                {
                    callback?.Invoke(JsonConvert.DeserializeObject<WSResponse>(jsonStr).code == StatusCode.StatusCodeOk);
                }, true);
        }

        public void ForfeitSession(int sessionId, Action callback = null)
        {
            ForfeitMatchRequest request =
                new ForfeitMatchRequest { SessionId = sessionId, UserId = _manager.UserId };

            string json = JsonConvert.SerializeObject(request);

            // The reply text is not read, so the callback gets no sign of success or failure.
            _manager.Consume("forfeitmatch", json, s =>
            {
                callback?.Invoke();
            }, true);
        }

        public void ReportError(int questionId, Action callback = null)
        {
            // The request holds only the question id, not the user id.
            ReportQuestionErrorRequest request = new ReportQuestionErrorRequest(questionId);
            string json = JsonConvert.SerializeObject(request);

            _manager.Consume("reportError", json, jsonStr =>
            {
                callback?.Invoke();
            }, true);

        }
    }

}
