using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Model containing a list of the best play
    /// </summary>
    [Serializable]
    public class BestPlayerStatsReponse
    {
        /// <summary>
        /// List of the best players
        /// </summary>
        public List<BestPlayerStatsInfo> BestPlayers;

        /// <summary>
        /// Information about the player that should not be part of the
        /// bestplayers list
        /// </summary>
        public BestPlayerStatsInfo MyInfo;

        /// <summary>
        /// Json constructor
        /// </summary>
        [JsonConstructor]
        public BestPlayerStatsReponse()
        {
        }
    }
}
