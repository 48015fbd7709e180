namespace Evolution.UI.ViewControllers.Ranking
{
    /// <summary>
    /// Scope of a ranking list, from global down to local.
    /// </summary>
    public enum RankingType
    {
        World,
        State,
        City
    }
}
