using Evolution.Social;
using Newtonsoft.Json;
using System;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Information about a player, his address and his performance
    /// </summary>
    [Serializable]
    public class BestPlayerStatsInfo : User
    {
        /// <summary>
        /// Information about the latitude of the user
        /// </summary>
        public double Latitude;

        /// <summary>
        /// information about the longitude of the user
        /// </summary>
        public double Longitude;

        /// <summary>
        /// The district in which this player is located
        /// </summary>
        public string District;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public BestPlayerStatsInfo()
        {
        }

        /// <summary>
        /// Name and Elo come from User. Only Latitude and Longitude are added by this class, along
        /// with District, which is left out here.
        /// </summary>
        public override string ToString()
        {
            // Example output for Name "Ann", Elo 1200, Latitude 48.1, Longitude 11.5: "Ann - 1200
            // - 48.1 - 11.5".
            return String.Format("{0} - {1} - {2} - {3}", this.Name, this.Elo, this.Latitude, this.Longitude);
        }
    }
}
