/*
 * Fetches country-level map statistics for the location given at construction and passes the
 * ranking service's response straight to the caller's callback.
 */
using System;
using Evolution.Ranking.RestModel;

namespace Assets.Scripts.UI.ViewControllers
{
    public class CountryGroupStatisticsLoader : MapStatisticsLoader
    {
        public CountryGroupStatisticsLoader(string location) : base(location)
        {
        }

        public override void Load(Action<GetRegionalMapStatsResponse> callback)
        {
            _rankingService.GetCountryMapStats(_location, true, callback);
        }
    }
}
