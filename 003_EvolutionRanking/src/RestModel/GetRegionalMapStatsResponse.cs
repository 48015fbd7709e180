using Evolution.Social;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// RestModel for receiving data for the map
    /// </summary>
    [Serializable]
    public class GetRegionalMapStatsResponse
    {
        /// <summary>
        /// Information about the best players the user hase played against and information about that user
        /// </summary>
        public BestPlayerStatsReponse BestPlayers;

        /// <summary>
        /// Map containing matches count according to a district's name
        /// </summary>
        [JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, DistrictMostMatchesInfo>))]
        public Dictionary<string, DistrictMostMatchesInfo> MostMatches;

        /// <summary>
        /// Dictionary associating QuestionCategoryIds to QuestionCategoryInfo for each district
        /// </summary>
        [JsonConverter(typeof(DictionaryOrEmptyArrayConverter<int, List<DistrictCategoryInfo>>))]
        public Dictionary<int, List<DistrictCategoryInfo>> CategoryStats;

        /// <summary>
        /// Information about the best matches played on a city
        /// </summary>
        public BestCitiesResponse BestCities;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public GetRegionalMapStatsResponse()
        {
        }
    }
}
