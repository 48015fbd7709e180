/*
 * Loads the world map statistics through the ranking service's world request and passes the
 * callback straight through; the base gets null.
 */
using System;
using Evolution.Ranking.RestModel;

namespace Assets.Scripts.UI.ViewControllers
{
    public class WorldStatisticsLoader : MapStatisticsLoader
    {
        public WorldStatisticsLoader() : base(null)
        {
        }

        public override void Load(Action<GetRegionalMapStatsResponse> callback)
        {
            _rankingService.GetWorldMapStats(callback);
        }
    }
}
