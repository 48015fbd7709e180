/*
 * Reply carrying string key-value pairs, read through DictionaryOrEmptyArrayConverter instead of
 * Newtonsoft's default dictionary handling.
 */
using System.Collections.Generic;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;

namespace Evolution.Webservice.RestModels {
    internal class GetGroupValuesResponse
    {
        [JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, string>))]
        public Dictionary<string, string> Pairs;
    }
}
