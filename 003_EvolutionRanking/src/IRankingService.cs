/*
 * Declares a callback-style contract for rank, leaderboard, minigame score and regional statistics
 * queries. No method returns a value, so every result reaches the caller only through the supplied
 * Action delegate, and any follow-up work must run inside it.
 */
using Evolution.Ranking.RestModel;
using Evolution.Social;
using Evolution.Webservice.RestModels;
using System;
using UnityEngine;

namespace Evolution.Ranking
{
    public interface IRankingService
    {
        void GetWorldRank(Action<GetUserRankResponse> callback);
        void GetStateRank(string zipcode, Action<GetStateRankResponse> callback);
        void GetDistrictRank(string zipcode, Action<GetDistrictRankResponse> callback);
        /// <summary>
        /// count sets how many list entries are requested; the state and city variants take it
        /// before the zipcode.
        /// </summary>
        void GetWorldRankingList(int count, Action<UserRankElement[]> callback);
        void GetStateRankingList(int count, string zipcode, Action<GetRankingStateListResponse> callback);
        void GetCityRankingList(int count, string zipcode, Action<GetRankingListByCityResponse> callback);

        /// <summary>
        /// Sends a score for the named game and hands an int back through callBack.
        /// </summary>
        void UpdateMinigameScore(int score, string game, Action<int> callBack);
        void GetMinigameRankingList(string game, Action<MiniGameHighscore[]> callback);
        void GetMinigameScores(Action<GetMinigameScoresResponse> callBack);

        void GetFriendStats(Action<StatsVersusUser[]> callback);
        void GetRegionalStats(string federalState, int amount, Action<GetRegionalStatsResponse> callback);
        void GetRegionalMapStats(string federalState, int amount, Action<GetRegionalMapStatsResponse> callback);
        void GetCountryMapStats(string country, bool isGroup, Action<GetRegionalMapStatsResponse> callback);
        void GetWorldMapStats(Action<GetRegionalMapStatsResponse> callback);
        /// <summary>
        /// Unlike the other map queries, this one takes a GetKeyValueGetResponse as a filter along
        /// with country and zipcode.
        /// </summary>
        void GetVicinityMapStats(string country, string zipcode, GetKeyValueGetResponse filter, Action<GetRegionalMapStatsResponse> callback);
    }
}
