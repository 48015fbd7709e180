using Newtonsoft.Json;
using System;

namespace Evolution.Ranking
{
    /// <summary>
    /// The least common type of request. A Json containing
    /// only the UserId
    /// </summary>
    [Serializable]
    public class DefaultUserRequest
    {
        /// <summary>
        /// The userid of the user
        /// </summary>
        public int UserId;

        /// <summary>
        /// Constructor needed for JSON serialization
        /// </summary>
        /// <param name="userId">The userId of the user</param>
        [JsonConstructor]
        public DefaultUserRequest(int userId)
        {
            // The constructor parameter name must match the field name, ignoring case, so Json.NET
            // can bind it when deserializing.
            this.UserId = userId;
        }
    }
}
