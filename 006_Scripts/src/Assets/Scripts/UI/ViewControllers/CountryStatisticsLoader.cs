/*
 * Loads statistics for a country map by handing _location, false and the caller's callback to
 * _rankingService.GetCountryMapStats, so the result arrives only through that callback.
 */
using Evolution.Ranking.RestModel;
namespace Assets.Scripts.UI.ViewControllers
{
	public class CountryStatisticsLoader : MapStatisticsLoader
	{
		public CountryStatisticsLoader (string location) : base (location)
		{
		}

		public override void Load (System.Action<GetRegionalMapStatsResponse> callback)
		{
			_rankingService.GetCountryMapStats (_location, false, callback);
		}
	}
}
