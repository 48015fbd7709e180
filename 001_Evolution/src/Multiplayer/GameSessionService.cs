/*
 * Client for the multiplayer backend's session endpoints, generic over the game state type T. Each
 * method serializes a small request object to JSON and passes it, with an endpoint name, to the
 * inherited _manager's Consume or Post. In the reply callback it parses a WSResponse envelope.
 * Typed payloads are read by serializing response.data back to JSON and deserializing that into
 * the target model. Failures reach the caller as null or ChallengeUserResponseCode.Failed, and
 * every callback is null-checked before it is invoked.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Multiplayer;
using UnityEngine;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;
using Evolution.Web;
using Evolution.Webservice.Consumers;
using Newtonsoft.Json;

namespace Evolution.Multiplayer
{
    /// <summary>
    /// T is the per-game state carried in GameSessionResponse.Data and GameSession, and it must
    /// implement IStateConverter.
    /// </summary>
    public class GameSessionService<T> : WebConsumerBase, ISessionService<T> where T : IStateConverter
    {
        public GameSessionService(IWebserviceManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Body sent to StartInstantMatch, holding only the caller's own id.
        /// </summary>
        public class FindLiveMatchRequest
        {
            public int UserId;
        }

        /// <summary>
        /// Reply payload; OpponentId stays 0 when the data object lacks it, since int defaults to
        /// 0.
        /// </summary>
        public class FindLiveMatchResponse
        {
            public int OpponentId;
        }

        public void FindLiveMatch(Action<FindLiveMatchResponse> callBack)
        {
            var request = new FindLiveMatchRequest
            {
                UserId = _manager.UserId
            };
            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("StartInstantMatch", json, (json2) =>
            {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                    // The status code is not checked here. A null data field serializes to "null",
                    // which deserializes to a null response, so callBack gets null.
                    var challenge = JsonConvert.DeserializeObject<FindLiveMatchResponse>(JsonConvert.SerializeObject(response.data));
                    if(callBack != null) callBack(challenge);
                }
                catch (Exception e)
                {
                    // Any parse failure is logged and reported as null.
                    Debug.LogError(e);
                    if (callBack != null) callBack(null);
                }
            });
        }

        /// <summary>
        /// Asks the backend to pair the caller with any opponent; only ChallengerId is set on the
        /// request.
        /// </summary>
        public void ChallengeAnyUser(Action<ChallengeUserResponseCode> callback = null)
        {
            var request = new ChallengeUserRequest
            {
                ChallengerId = _manager.UserId.ToString()
            };

            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("challengeanyuser", json, (json2) =>
            {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                    // The reply's status string is mapped onto ChallengeUserResponseCode; a string
                    // that does not parse is reported as Failed.
                    if (!EnumX.TryParse(response.status, true, out ChallengeUserResponseCode result))
                    {
                        if (callback != null) callback(ChallengeUserResponseCode.Failed);
                    }
                    else
                    {
                        if (callback != null) callback(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    if (callback != null) callback(ChallengeUserResponseCode.Failed);
                }
            });
        }

        /// <summary>
        /// Same flow as ChallengeAnyUser, but it also names the opponent; both ids travel as
        /// strings.
        /// </summary>
        public void ChallengeUser(int opponentId, Action<ChallengeUserResponseCode> callback = null)
        {
            var request = new ChallengeUserRequest
            {
                ChallengerId = _manager.UserId.ToString(),
                OpponentId = opponentId.ToString()
            };

            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("challengeuser", json, (json2) =>
            {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                    if (!EnumX.TryParse(response.status, true, out ChallengeUserResponseCode result))
                    {
                        if (callback != null) callback(ChallengeUserResponseCode.Failed);
                    }
                    else
                    {
                        if (callback != null) callback(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    if (callback != null) callback(ChallengeUserResponseCode.Failed);
                }
            });
        }

        /// <summary>
        /// Fetches the current state of one session; language defaults to "de".
        /// </summary>
        public void GetGameSessionUpdate(int sessionId, string language = "de", Action<GameSessionResponse<T>> callback = null)
        {
            var request = new GetSessionRequest
            {
                Language = language,
                SessionId = sessionId,
                UserId = _manager.UserId
            };

            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("getsessionupdate", json, (json2) =>
            {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                    // Any code other than OK yields null without data being read.
                    if (response.code != StatusCode.OK)
                    {
                        if (callback != null) callback(null);
                    }
                    else
                    {
                        // The round trip through JSON lets Json.NET bind the payload, including
                        // Data of type T, to GameSessionResponse<T>.
                        var session = JsonConvert.DeserializeObject<GameSessionResponse<T>>(JsonConvert.SerializeObject(response.data));
                        if (callback != null) callback(session);
                    } 
                    
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    if (callback != null) callback(null);
                }
            });
        }

        /// <summary>
        /// Lists every session of the current user as an array, or passes null when the code is not
        /// OK.
        /// </summary>
        public void GetAllGameSessions(Action<GameSessionResponse<T>[]> callback = null)
        {
            var request = new GetAllGameSessionsRequest<T>()
            {
                UserId = _manager.UserId.ToString()
            };
            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("getallsessions", json, (json2) =>
            {
                // This callback has no try/catch, so a malformed reply throws out of it and
                // callback is not invoked.
                var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                if (response.code == StatusCode.OK)
                {
                    var allSessions = JsonConvert.DeserializeObject<GetAllGameSessionsResponse<T>>(JsonConvert.SerializeObject(response.data));
                    // Sessions can itself be null if the payload has no Sessions field.
                    if (callback != null) callback(allSessions.Sessions);
                }
                else
                {
                    if (callback != null) callback(null);
                } 
            },false);
        }

        /// <summary>
        /// Passes zipcode, radius, the caller's id and maxUsers, in that order, to
        /// GetPlayersInVicinityRequest; a non-OK code yields null.
        /// </summary>
        public void FindPlayersInVicinity(string zipcode, float radius, int maxUsers, Action<GetPlayersInVicinityResponse> callback)
        {
            var request = new GetPlayersInVicinityRequest(zipcode, radius, _manager.UserId, maxUsers);
            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("getUsersInRadius", json, (json2) =>
            {
                var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                if (response.code == StatusCode.OK)
                {
                    var playersInVicinity = JsonConvert.DeserializeObject<GetPlayersInVicinityResponse>(JsonConvert.SerializeObject(response.data));
                    if (callback != null) callback(playersInVicinity);
                }
                else
                {
                    if (callback != null) callback(null);
                }
            });
        }

        /// <summary>
        /// Accepts or declines a challenge. On OK, the payload is wrapped in a new
        /// GameSession&lt;T&gt; before it reaches callback. The language is fixed to "de" rather
        /// than taken as a parameter.
        /// </summary>
        public void ReplyChallenge(int gameSessionId, bool reply, Action<GameSession<T>> callback)
        {
            var request = new AnswerChallengeRequest
            {
                UserId = _manager.UserId,
                Language = "de",
                Reply = reply,
                SessionId = gameSessionId
            };

            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("replychallengerequest", json, (json2) =>
            {
                // As in GetAllGameSessions, parsing here is unguarded, so a bad reply throws
                // instead of reporting null.
                var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                
                if (response.code != StatusCode.OK)
                {
                    if (callback != null) callback(null);
                }
                else
                {
                    var gameSessionResponse = JsonConvert.DeserializeObject<GameSessionResponse<T>>(JsonConvert.SerializeObject(response.data));
                    GameSession<T> session = new GameSession<T>(gameSessionResponse);
                    if (callback != null)
                    {
                        callback(session);
                    }
                }
                
                

            });
        }

        /// <summary>
        /// Posts the whole session. The reply is not read, so true only means Post invoked the
        /// callback, not that the server accepted the update.
        /// </summary>
        public void UpdateSession(GameSession<T> session, Action<bool> callback)
        {
            var request = new UpdateSessionRequest<T>()
            {
                GameSession = session
            };
            var json = JsonConvert.SerializeObject(request);
            _manager.Post("updatesession", json, (json2) =>
            {
                if (callback != null) callback(true);
            });
        }
        /// <summary>
        /// The callback will return true even if sessions is null or is a list of length 0
        /// </summary>
        /// <param name="sessions">A list of game sessions to update on the backend</param>
        /// <param name="callback">The result of the batch update</param>
        public void BatchUpdateSessions(GameSession<T>[] sessions, Action<bool> callback)
        {
            // Skipping the Post for empty input means an empty batch is never sent.
            if (sessions == null || sessions.Length == 0)
            {
                if (callback != null) callback(true);
                return;
            }
            var request = new BatchUpdateSessionRequest<T>()
            {
                GameSessions = new List<GameSession<T>>(sessions)
            };
            var json = JsonConvert.SerializeObject(request);
            // As in UpdateSession, the reply is ignored and true is passed.
            _manager.Post("updatesessions", json, json2 =>
            {
                if (callback != null) callback(true);
            });
        }

        /// <summary>
        /// Gives up the session for the current user; callback runs on reply without looking at it.
        /// </summary>
        public void ForfeitSession(int sessionId, Action callback = null)
        {
            var request = new ForfeitMatchRequest()
            {
                SessionId = sessionId,
                UserId = _manager.UserId
            };
            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("forfeitmatch", json, s =>
            {
                if (callback != null) callback();
            });
        }

        /// <summary>
        /// Flags a question by id; the reply is ignored, as in ForfeitSession.
        /// </summary>
        public void ReportError(int questionId, Action callback = null)
        {
            var request = new ReportQuestionErrorRequest(questionId);
            var json = JsonConvert.SerializeObject(request);
            _manager.Consume("reportError", json, s =>
            {
                if(callback != null) callback();
            });
        }
    }
    /// <summary>
    /// Shape of the getallsessions payload, bound from response.data.
    /// </summary>
    public class GetAllGameSessionsResponse<T>
    {
        public GameSessionResponse<T>[] Sessions { get; set; }
    }

    /// <summary>
    /// Body sent to updatesessions.
    /// </summary>
    public class BatchUpdateSessionRequest<T> where T : IStateConverter
    {
        public List<GameSession<T>> GameSessions { get; set; }
    }

    /// <summary>
    /// Body sent to updatesession, holding a single session.
    /// </summary>
    public class UpdateSessionRequest<T> where T : IStateConverter
    {
        public GameSession<T> GameSession { get; set; }
    }

    /// <summary>
    /// Body sent to getallsessions; the user id travels as a string.
    /// </summary>
    public class GetAllGameSessionsRequest<T>
    {
        public string UserId
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Session snapshot bound from getsessionupdate, getallsessions and replychallengerequest
    /// replies; Json.NET matches the public fields by name.
    /// </summary>
    public class GameSessionResponse<T>
    {
        /// <summary>
        /// With NullValueHandling.Ignore, a null Data is left out when serialized, and a JSON null
        /// leaves Data at its default when read.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public T Data;
        public int LastResponseTime;
        public int MyId;
        public string MyName;
        public int OpponentId;
        public string OpponentName;
        public bool NeedsSynchronization;
        public bool IsMyTurn;
        public int SessionId;
        public GameSessionStatus Status;
        public bool InitiatedChallenge;
        public bool UserHasGivenUp;
        public bool OpponentHasGivenUp;
        public int NewMessageCount;
        public int MyDeltaElo;
    }
}
