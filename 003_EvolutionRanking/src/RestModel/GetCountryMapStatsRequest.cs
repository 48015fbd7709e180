using Newtonsoft.Json;
using System;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Rest model for the GetCountryMapstats Request. Contains
    /// all fields needed for the request as an objective form.
    /// </summary>
    [Serializable]
    public class GetCountryMapStatsRequest
    {
        /// <summary>
        /// UserId of the user
        /// </summary>
        public int UserId;

        /// <summary>
        /// The name of the country whose information should be set.
        /// </summary>
        public string Country;

        /// <summary>
        /// True if the request should be send to the group server,
        /// otherwise false
        /// </summary>
        public bool IsGroup;

        /// <summary>
        /// Constructor. Should only call the properties.
        /// </summary>
        /// <param name="country">cuntry name of the country whose stats should be shown</param>
        /// <param name="isGroup">True if the request should be send to the group server, otherwise, false</param>
        /// <param name="userId">UserId of the user</param>
        [JsonConstructor]
        public GetCountryMapStatsRequest(string country, bool isGroup, int userId)
        {
            // Json.NET binds the three constructor parameters to fields by name. Renaming a
            // parameter without its field leaves that field at its default on deserialization.
            this.Country = country;
            this.IsGroup = isGroup;
            this.UserId = userId;
        }

        /// <summary>
        /// Human readable representation. Should only be used for debugging
        /// </summary>
        /// <returns>Representation of this object</returns>
        public override string ToString()
        {
            // Only this string is affected. The serialized JSON uses the field names UserId,
            // Country and IsGroup as they are declared.
            return string.Format("UserId: {0}, Country: {1}, IsGroup: {2}", this.UserId, this.Country, this.IsGroup);
        }
    }
}
