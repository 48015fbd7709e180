/*
 * Request body with user, country and zipcode, plus a GetKeyValueGetResponse used as Filter.
 */
using System;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evolution.Webservice.RestModels {
	[Serializable]
	public class GetVicinityMapStatsRequest {
		public int UserId;
		public string Country;
		public string Zipcode;
		public GetKeyValueGetResponse Filter;
	}
}
