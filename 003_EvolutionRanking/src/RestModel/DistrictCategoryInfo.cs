using Newtonsoft.Json;
using System;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Model containing information about a clicabale point on the map
    /// and containing meta information about it.
    /// </summary>
    [Serializable]
    public class DistrictCategoryInfo
    {
        /// <summary>
        /// The maximum number of correctly answered questions of
        /// one match of the player in the category
        /// </summary>
        public int MaxCorrect;

        /// <summary>
        /// Combined count of correctly answered question of all matches
        /// of the player in this category
        /// </summary>
        public int TotalCorrect;

        /// <summary>
        /// The name of this city
        /// </summary>
        public string Location;

        /// <summary>
        /// Longitude of the pin
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Latitude of the pin
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Json constructor
        /// </summary>
        public DistrictCategoryInfo()
        {
        }
    }
}
