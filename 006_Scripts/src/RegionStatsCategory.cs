/// <summary>
/// The pages of the regional map statistics, in paging order; the values must stay 0..n-1.
/// </summary>
public enum RegionStatsCategory
{
    BestPlayers = 0,
    BestCategories,
    MostMatches,
    BestCities
}

public delegate void ModelChanged<T>(RegionStatsCategory category, T model);

public interface IModelChangedHandler
{
    void OnModelChanged(object model);
}

public enum MapStatisticsType
{
    State,
    Country,
    World,
    CountryGroup
}

public enum SlippyMapPreset
{
    Bayern,
    BaWu,
    Niedersachsen,
    Bremen,
    Sachsen,
    Berlin,
    Germany,
    Uk,
    World,
    Usa,
    Australia,
    NewZealand,
    Canada,
    Spain,
    Italy,
    France,
    Europe
}
