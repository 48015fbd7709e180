using Newtonsoft.Json;
using System;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// The total amount of matches in a district. Sometimes includes
    /// wins, losses and draws, but not all services
    /// send this
    /// </summary>
    [Serializable]
    public class DistrictMostMatchesInfo
    {
        /// <summary>
        /// Total of all matches of all players of that city
        /// </summary>
        public int Total;

        /// <summary>
        /// Wins in all matches against all playes from this city
        /// </summary>
        public int Won;

        /// <summary>
        /// Losses in all matches agianst all players from this city
        /// </summary>
        public int Lost;

        /// <summary>
        /// Draws in all matches agianst all players from this city
        /// </summary>
        public int Drawn;

        /// <summary>
        /// The city's latitude
        /// </summary>
        public double Latitude;

        /// <summary>
        /// The city's longitude
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public DistrictMostMatchesInfo()
        {
        }
    }
}
