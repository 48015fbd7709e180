using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Response for GetStatsInVicinity request and derivatives.
    /// </summary>
    [Serializable]
    public class BestCitiesResponse
    {
        /// <summary>
        /// Information about the overall best cities in terms of cumulated score
        /// </summary>
        public List<BestCityStatsInfo> TopCities;

        /// <summary>
        /// Information about the best city of the user's group
        /// </summary>
        public BestCityStatsInfo MyCity;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public BestCitiesResponse()
        {
        }
    }

    /// <summary>
    /// Information about a city and a player's score and match results on that city
    /// </summary>
    [Serializable]
    public class BestCityStatsInfo
    {
        /// <summary>
        /// City name of the city whose score is was obtained
        /// </summary>
        public string City;

        /// <summary>
        /// Sum of all player's elo from that city
        /// </summary>
        public int Elo;

        /// <summary>
        /// Wins of all players of that city
        /// </summary>
        public int Won;

        /// <summary>
        /// Losses of all players of that city
        /// </summary>
        public int Lost;

        /// <summary>
        /// Draws of all players of that city
        /// </summary>
        public int Drawn;

        /// <summary>
        /// Total of all matches of all players of that city
        /// </summary>
        public int Total;

        /// <summary>
        /// Rank of this city in regards to other cities
        /// </summary>
        public int Rank;

        /// <summary>
        /// Latitude of that city
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Longitude of the city
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public BestCityStatsInfo()
        {
        }
    }
}
