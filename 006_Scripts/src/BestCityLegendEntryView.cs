/*
 * Legend row for one city: setting Model copies its name, rank and Elo into display strings.
 */
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class BestCityLegendEntryView : MonoBehaviour, IViewModel<BestCityStatsInfo>
{
    public string City;
    public string Position;
    public string Elo;
    private BestCityStatsInfo _model;
    public BestCityStatsInfo Model
    {
        get { return _model; }
        set 
        { 
            _model = value;
            City = value.City;
            Position = value.Rank.ToString();
            Elo = value.Elo.ToString();
        }
    }
}
