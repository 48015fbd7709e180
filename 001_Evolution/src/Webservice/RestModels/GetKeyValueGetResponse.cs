/*
 * Group, key and value triple; [JsonConstructor] directs Newtonsoft to the empty constructor, and
 * GetVicinityMapStatsRequest reuses the type as its Filter.
 */
using System;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Evolution.Webservice.RestModels {
    [Serializable]
    public class GetKeyValueGetResponse {
        public string Group;
        public string Key;
        public string Value;

		[JsonConstructor]
		public GetKeyValueGetResponse() {
		}
    }
}
