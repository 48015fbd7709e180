/*
 * Holds the regional statistics that RankingService.GetRegionalStats builds by re-serializing the
 * reply's data and deserializing it into this type; a non-OK reply yields null instead. Each
 * dictionary field is read through DictionaryOrEmptyArrayConverter with its own key and value
 * types.
 */
using Evolution.Social;
using Evolution.Webservice.CustomConverters;
using System;
using System.Collections.Generic;

namespace Evolution.Ranking
{
    [Serializable]
    public class GetRegionalStatsResponse
    {
        /// <summary>
        /// String keys with int values; the four match-outcome fields below use the same shape and
        /// converter.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, int>))]
        public Dictionary<string, int> TopDistricts;

        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, int>))]
        public Dictionary<string, int> MostWon;

        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, int>))]
        public Dictionary<string, int> MostLost;

        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, int>))]
        public Dictionary<string, int> MostDrawn;

        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, int>))]
        public Dictionary<string, int> MostMatches;

        /// <summary>
        /// the key is the category id, its a completly different request, so its
        /// not the model being used for getstatsbyfederalstate request
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<int, CategoryStatsReponse>))]
        public Dictionary<int, CategoryStatsReponse> CategoryStats;
        
        /// <summary>
        /// Unlike the int counts above, each string key maps to a full UserRankElement.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, UserRankElement>))]
        public Dictionary<string, UserRankElement> TopPlayers;

        /// <summary>
        /// Json constructor
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public GetRegionalStatsResponse()
        {
        }
    }
}
