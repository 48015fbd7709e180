/*
 * Base for loaders that fetch regional map statistics for a location. The ranking service is
 * looked up once in the constructor. Each subclass's Load chooses the request and hands the
 * caller's callback straight to the service.
 */
using System;
using Evolution;
using Evolution.Ranking;
using Evolution.Ranking.RestModel;
using Evolution.Webservice;

public abstract class MapStatisticsLoader
{
    protected string _location;
    protected IRankingService _rankingService;

    protected MapStatisticsLoader(string location)
    {
        _location = location;
        _rankingService = WebserviceLocator.Instance.GetService<IRankingService>();
    }

    public abstract void Load(Action<GetRegionalMapStatsResponse> callback);
}

public class StateStatisticsLoader : MapStatisticsLoader
{
    public StateStatisticsLoader(string location) : base(location)
    {
    }

    public override void Load(Action<GetRegionalMapStatsResponse> callback)
    {
        _rankingService.GetRegionalMapStats(_location, 5, callback);
    }
}
