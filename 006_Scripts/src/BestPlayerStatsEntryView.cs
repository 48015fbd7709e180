/*
 * One player row. Init copies name, Elo, district and position into strings, and a click opens
 * that player's statistics through ShowOpponentStatisticsCommand with the Popup object.
 */
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using Evolution.Social;
using UnityEngine;

public class BestPlayerStatsEntryView : MonoBehaviour, IClickable
{
    public string Name;
    public string Position;
    public string Elo;
    public string District;
    private BestPlayerStatsInfo _model;
    public GameObject Popup;
    public bool ShowPosition = true;

    public void Init(BestPlayerStatsInfo info, int position)
    {
        // A position of -1 hides the rank, but Position still holds "-1".
        ShowPosition = position != -1;

        Name = info.Name;
        Elo = info.Elo.ToString();
        Position = position.ToString();
        District = info.District;
        _model = info;
    }

    public void OnClick()
    {
        var command = new ShowOpponentStatisticsCommand(_model, Popup);
        command.Execute();
    }
}
