using Evolution.Ranking.RestModel;
using UnityEngine;

/// <summary>
/// A map marker for one of the best players, showing the rank.
/// </summary>
public class StatsPositionIconView : MonoBehaviour
{
    public string Name;
    public string Position;
    public string Elo;
    public string District;

    public BestPlayerStatsInfo Model { get; private set; }

    public void Init(BestPlayerStatsInfo info, string position)
    {
        Model = info;
        Name = info.Name;
        Position = position;
        Elo = info.Elo.ToString();
        District = info.District;
    }
}
