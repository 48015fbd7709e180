using Evolution.Web;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.RestModels;
using Newtonsoft.Json;
using System;
using Evolution.Social;
using Evolution.Ranking.RestModel;

namespace Evolution.Ranking
{
    /// <summary>
    /// Every request below follows the same pattern. It serializes a model, calls _manager.Consume,
    /// then parses a WSResponse envelope. The payload in response.data is serialized again and
    /// deserialized into the target type, because data arrives as an untyped object. Failures reach
    /// the callback as null.
    /// </summary>
    public class RankingService : WebConsumerBase, IRankingService
    {
        /// <summary>
        /// Constructor for a webservicemanager. Nothing else to see here,
        /// just the constructor.
        /// </summary>
        /// <param name="manager"> the asyncManager that should communicate with the webservice.  </param>
        public RankingService(IWebserviceManager manager) : base(manager) { }

        /// <summary>
        /// method requests the ranking of the current user.
        /// </summary>
        /// <param name="callback">the callback containing the response to the request.</param>
        public void GetWorldRank(Action<GetUserRankResponse>  callback)
        {
            // Count is always 10 here. The caller cannot change it, unlike GetWorldRankingList.
            var model = new GetRankingListRequest { Count = 10, UserId = _manager.UserId };
            var json = JsonConvert.SerializeObject(model);
            
            _manager.Consume("getworldrank", json, (jsonObject) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonObject);
                // Only the transport code is checked. The envelope's status string is not looked
                // at in this method.
                if (response.code == Web.StatusCode.OK)
                {
                    var restModel = JsonConvert.DeserializeObject<GetUserRankResponse>(JsonConvert.SerializeObject(response.data));

                    if(callback != null) callback(restModel);
                }
                else
                {
                    if(callback != null) callback(null);
                }
            }, true);
        }

        /// <summary>
        /// method requests the ranking of the current user, by zipcode in the state he lives      `
        /// </summary>
        /// <param name="callback">the callback containing the response to the request.</param>
        public void GetStateRank(string zipcode, Action<GetStateRankResponse> callback)
        {
            // GetStateRank and GetDistrictRank send the same request model and differ only in
            // endpoint name and response type.
            var model = new GetRankingByZipcodeRequest
            {
                UserId = _manager.UserId,
                Zipcode = zipcode
            };
            
            var json = JsonConvert.SerializeObject(model);

            _manager.Consume("getstaterank", json, (jsonObj) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonObj);

                if (response.code == Web.StatusCode.OK)
                {
                    var restModel = JsonConvert.DeserializeObject<GetStateRankResponse>(JsonConvert.SerializeObject(response.data));

                    if(callback != null) callback(restModel);
                    return;
                }

                if(callback != null) callback(null);

            }, true);
        }

        /// <summary>
        /// method requests the ranking of the current user, by zipcod in the district he lives.
        /// </summary>
        /// <param name="callback">the callback containing the response to the request.</param>

        public void GetDistrictRank(string zipcode, Action<GetDistrictRankResponse> callback)
        {
            var model = new GetRankingByZipcodeRequest
            {
                UserId = _manager.UserId,
                Zipcode = zipcode
            };

            var json = JsonConvert.SerializeObject(model);

            _manager.Consume("getrankbyzipcode", json, (jsonObj) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonObj);

                if (response.code == Web.StatusCode.OK)
                {
                    var restModel = JsonConvert.DeserializeObject<GetDistrictRankResponse>(JsonConvert.SerializeObject(response.data));

                    if(callback != null) callback(restModel);
                    return;
                }

                if (callback != null) callback(null);

            }, true);
        }

        /// <summary>
        /// Method for requesting the overall ranking in the world, only containing fastis
        /// </summary>
        public void GetWorldRankingList(int count, Action<UserRankElement[]> callback)
        {
            // count is passed through unchecked, so the server decides what zero or negative
            // values do.
            var model = new GetRankingListRequest
            {
                Count = count,
                UserId = _manager.UserId
            };
            var json = JsonConvert.SerializeObject(model);

            _manager.Consume("getworldrankinglist", json , (jsonReply) =>
            {
                var responese = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonReply);

                if (responese.code == global::Evolution.Web.StatusCode.OK)
                {
                    // The payload is a bare JSON array, not an object, so it is parsed straight
                    // into UserRankElement[].
                    var restModel = JsonConvert.DeserializeObject<UserRankElement[]>(JsonConvert.SerializeObject(responese.data));

                    if(callback != null) callback(restModel);
                    return;
                }

                if(callback != null) callback(null);

            }, true);
        }
        
        /// <summary>
        /// Method for request the ranking list of a state, only containing fastis
        /// </summary>
        public void GetStateRankingList(int count, string zipcode, Action<GetRankingStateListResponse> callback)
        {
            var requestModel = new GetRankingStateListRequest(_manager.UserId, zipcode, count);
            var json = JsonConvert.SerializeObject(requestModel);

            _manager.Consume("getstaterankinglist", json,(jsonReply) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonReply);

                if (response.code == Web.StatusCode.OK)
                {
                    var restModel = JsonConvert.DeserializeObject<GetRankingStateListResponse>(JsonConvert.SerializeObject(response.data));

                    if(callback != null) callback(restModel);
                    return;
                }

                if(callback != null) callback(null);

            }, true);
        }

        /// <summary>
        /// Method for requesting the ranking list of a city, only containing fastis
        /// </summary>
        public void GetCityRankingList(int count, string zipcode, Action<GetRankingListByCityResponse> callback)
        {
            // This reuses the state request model. The city list is told apart only by the
            // "getcityrankinglist" endpoint.
            var requestModel = new GetRankingStateListRequest(_manager.UserId, zipcode, count);
            var json = JsonConvert.SerializeObject(requestModel);

            _manager.Consume("getcityrankinglist", json, (jsonReply) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonReply);

                if (response.code == Web.StatusCode.OK)
                {
                    var restModel = JsonConvert.DeserializeObject<GetRankingListByCityResponse>(JsonConvert.SerializeObject(response.data));

                    if(callback != null) callback(restModel);
                    return;
                }

                if(callback != null) callback(null);

            }, true);
        }

        /// <summary>
        /// Sends the score to the webservice. The return value indicates the new
        /// rank of the user, so for a small cost we can show him what he has won
        /// without sending another request
        /// </summary>
        /// <param name="score">The score the user has achieved</param>
        /// <param name="game">The game the score has been playd in. Valid values are "Road" and "Pinball"</param>
        /// <param name="callBack">Function to call after the rank has been returned, may return null on error</param>
        public void UpdateMinigameScore(int score, string game, Action<int> callBack = null)
        {
            // Score, UserId and Game are all sent. The reply is parsed but not checked against a
            // status code.
            var model = new UpdateScoreGetRequest { Score = score, UserId = _manager.UserId, Game = game };
            var json = JsonConvert.SerializeObject(model);
            _manager.Consume("updateScore", json, (jsonResponse) =>
            {
                var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);
                var restModel = JsonConvert.DeserializeObject<GetUserRankResponse>(JsonConvert.SerializeObject(response.data));
                if (callBack != null) callBack(restModel != null ? restModel.MyRank : -1);
            }, true);
        }

        /// <summary>
        /// Requests a list of highscores for a specific game from the webservice
        /// </summary>
        /// <param name="game">The game the scores belongs to. Valid values are "Road"</param>
        /// <param name="callback">The method to call after the response has arrived</param>
        public void GetMinigameRankingList(string game, Action<MiniGameHighscore[]> callback)
        {
            var requestModel = new GetMiniGameHighscoresRequest(game);
            var json = JsonConvert.SerializeObject(requestModel);

            _manager.Consume("GetMiniGameHighscores", json, (jsonReply) =>
            {
                var response = JsonConvert.DeserializeObject<Evolution.Web.WSResponse>(jsonReply);

                // Both checks must pass. A non-OK code returns early, and an OK code with a status
                // other than "OK" still gives null.
                if (response.code != Web.StatusCode.OK)
                {
                    if(callback != null) callback(null);
                    return;
                }

                if (response.status == "OK")
                {
                    var highscore = JsonConvert.DeserializeObject<MiniGameHighscore[]>(JsonConvert.SerializeObject(response.data));

                    if (callback != null) callback(highscore);
                }
                else //status error
                {
                    if (callback != null) callback(null);
                }

            }, true);
        }

        public void GetMinigameScores(Action<GetMinigameScoresResponse> callBack)
        {
            // This reuses the score model with only UserId set, so Score and Game are sent with
            // their default values.
            var model = new UpdateScoreGetRequest { UserId = _manager.UserId };
            var json = JsonConvert.SerializeObject(model);
            _manager.Consume("getUserScores", json, (jsonResponse) =>
            {
                var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);

                if (response.code != Web.StatusCode.OK)
                {
                    if (callBack != null) callBack(null);
                    return;
                }

                var answers = JsonConvert.DeserializeObject<GetMinigameScoresResponse>(JsonConvert.SerializeObject(response.data));

                if (callBack != null) callBack(answers);
            }, true);
        }

        /// <summary>
        /// Requestion statistics for the map in a specific federal state. Due to the */dDownery nature of this call, it
        /// has been moved into the ranking class
        /// </summary>
        /// <param name="federalState">The federal state in which the matches have been started</param>
        /// <param name="amount">The number of questions in each match</param>
        /// <param name="callback">The function that should be called after the webservice hase replied</param>
        public void GetRegionalStats(string federalState, int amount, Action<GetRegionalStatsResponse> callback)
        {
            var request = new GetRegionalStatsRequest(amount, federalState);
            var json = JsonConvert.SerializeObject(request);

            _manager.Consume("GetRegionalStats", json, (jsonReply) =>
            {
                var response = JsonConvert.DeserializeObject<Web.WSResponse>(jsonReply);
                // There is no try/catch here. If the envelope or payload fails to parse, the
                // exception escapes into the manager's callback handling.
                if (response.code != Web.StatusCode.OK)
                {
                    if(callback != null) callback(null);
                    return;
                }

                var answer = JsonConvert.DeserializeObject<GetRegionalStatsResponse>(JsonConvert.SerializeObject(response.data));

                if(callback != null) callback(answer);
            }, true);
        }

        /// <summary>
        /// Requesting statistics for the user's friends. Due to the downery nature of this call, it has
        /// been moved to the ranking class
        /// </summary>
        /// <param name="callback">The function that should be called after the webservice has returned a reply</param>
        public void GetFriendStats(Action<StatsVersusUser[]> callback)
        {
            var model = new DefaultUserRequest(this._manager.UserId);
            var json = JsonConvert.SerializeObject(model);


            _manager.Consume("getPvpStats", json, (jsonResponse) =>
            {
                // An exception while parsing is turned into a null callback, so the caller sees
                // parse errors and server errors the same way.
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);

                    // Only the status string is checked here; response.code is ignored.
                    if (response.status == "OK")
                    {
                        var answer = JsonConvert.DeserializeObject<StatsVersusUser[]>(JsonConvert.SerializeObject(response.data));

                        if(callback != null) callback(answer);
                    }
                    else
                    {
                        if(callback != null) callback(null);
                    }
                }
                catch (Exception)
                {
                    if(callback != null) callback(null);
                }
            }, true);
        }

        /// <summary>
        /// Statistics about districts and more information, used by the java service
        /// </summary>
        /// <param name="federalState">The federalSte the map is shown for. May be null, in which case its for the whole world.</param>
        /// <param name="amount">The number of questions each match includes</param>
        /// <param name="callback">The method that should be called after the webservice has returned</param>
        public void GetRegionalMapStats(string federalState, int amount, Action<GetRegionalMapStatsResponse> callback)
        {
            // federalState may be null, which asks for the whole world. It is serialized as JSON
            // null.
            var request = new GetRegionalMapStatsRequest(amount, federalState, this._manager.UserId);
            var json = JsonConvert.SerializeObject(request);

            _manager.Consume("GetRegionalMapStats", json, (jsonResponse) =>
            {
                try
                {
                    // parse the response
                    var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);
                
                    // Country, world and vicinity stats all share this shape. They check status
                    // only, log any parse exception, and return GetRegionalMapStatsResponse.
                    if (response.status == "OK")
                    {

                        var answer = JsonConvert.DeserializeObject<GetRegionalMapStatsResponse>(JsonConvert.SerializeObject(response.data));

                        if(callback != null) callback(answer); // and back
                    }
                    else
                    {
                        if(callback != null) callback(null);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("Caught exception " + ex);
                    if(callback != null) callback(null);
                }
            }, true);
        }

        /// <summary>
        /// Statistics about a country and more information, used by the go service
        /// </summary>
        /// <param name="country">The country the map is shown for.</param>
        /// <param name="isGroup">True if the request should be send to the group server, otherwise false</param>
        /// <param name="callback">The method that should be called after the webservice has returned</param>
        public void GetCountryMapStats(string country, bool isGroup, Action<GetRegionalMapStatsResponse> callback)
        {
            // isGroup is sent as a field in the body. The endpoint name stays the same whether or
            // not it is set.
            var request = new GetCountryMapStatsRequest(country, isGroup, this._manager.UserId);
            var json = JsonConvert.SerializeObject(request);

            _manager.Consume("GetCountryMapStats", json, (jsonResponse) =>
            {
                try
                {
                    // parse the response
                    var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);
                
                    if (response.status == "OK")
                    {

                        var answer = JsonConvert.DeserializeObject<GetRegionalMapStatsResponse>(JsonConvert.SerializeObject(response.data));

                        if(callback != null) callback(answer); // and back
                    }
                    else
                    {
                        if(callback != null) callback(null);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("Caught exception " + ex);
                    if(callback != null) callback(null);
                }
            }, true);
        }

        /// <summary>
        /// Statistics about districts and more information for the entire world. Uses the java service
        /// </summary>
        /// <param name="callback">The method that should be called after the webservice has returned</param>
        public void GetWorldMapStats(Action<GetRegionalMapStatsResponse> callback)
        {
            // World stats send only the user id, so there is no region filter.
            var model = new DefaultUserRequest(this._manager.UserId);
            var json = JsonConvert.SerializeObject(model);
            _manager.Consume("GetWorldMapStats", json, (jsonResponse) =>
            {
                try
                {
                    // parse the response with the actual answer as a string bubble inside
                    var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);
                
                    if (response.status == "OK")
                    {

                        var answer = JsonConvert.DeserializeObject<GetRegionalMapStatsResponse>(JsonConvert.SerializeObject(response.data));

                        if(callback != null) callback(answer);
                    }
                    else
                    {
                        if(callback != null) callback(null);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("Caught exception " + ex);
                    if(callback != null) callback(null);
                }
            }, true);
        }

        public void GetVicinityMapStats(string country, string zipcode, Webservice.RestModels.GetKeyValueGetResponse filter,  Action<GetRegionalMapStatsResponse> callback)
        {
            // The filter object is serialized inline as part of the request body. A null filter is
            // sent as JSON null.
            var model = new GetVicinityMapStatsRequest
            {
                Country = country,
                Zipcode = zipcode,
                UserId = this._manager.UserId,
                Filter = filter
            };
            var json = JsonConvert.SerializeObject(model);

            // The endpoint name "GetStatsInVicinity" differs from the method name. The response
            // type is still GetRegionalMapStatsResponse.
            _manager.Consume("GetStatsInVicinity", json, (jsonResponse) =>
            {
                try
                {
                    // parse the response
                    var response = JsonConvert.DeserializeObject<WSResponse>(jsonResponse);
                
                    if (response.status == "OK")
                    {

                        var answer = JsonConvert.DeserializeObject<GetRegionalMapStatsResponse>(JsonConvert.SerializeObject(response.data));

                        if(callback != null) callback(answer);
                    }
                    else
                    {
                        if(callback != null) callback(null);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("Caught exception " + ex);
                    if(callback != null) callback(null);
                }
            }, true);
        }
    }
}
