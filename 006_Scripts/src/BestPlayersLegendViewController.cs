/*
 * Fills a legend of top players numbered from 1 in list order. It adds the user's own row in a
 * separate container when the user is not already in the top list.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;
using UnityEngine.UI;

public class BestPlayersLegendViewController : MonoBehaviour, IViewModel<BestPlayerStatsReponse>
{
    public GameObject Prefab;
    public Transform TopPlayersContainer;
    public Transform MyInfoContainer;
    public bool ShowOwnRank;

    private BestPlayerStatsReponse _model;
    public BestPlayerStatsReponse Model
    {
        get { return _model; }
        set 
        { 
            _model = value;
            for (var i = 0; i < value.BestPlayers.Count; i++)
            { 
                CreateEntry(value.BestPlayers[i], i + 1, TopPlayersContainer);
            }
            // Membership uses User equality through the default comparer. If the user is found, no
            // own row is added.
            if (System.Linq.Enumerable.Contains<Evolution.Social.User>(value.BestPlayers, value.MyInfo))
            {
                ShowOwnRank = false;
                return;
            } 
            if (value.MyInfo == null)
            {
                return;
            }
            ShowOwnRank = true; 
            // The own row shows the user's Rank field rather than a list position.
            CreateEntry(value.MyInfo, value.MyInfo.Rank, MyInfoContainer);
        }
    }

    private void CreateEntry(BestPlayerStatsInfo info, int position, Transform parent)
    {
        var go = Instantiate(Prefab);
        var player = go.GetComponent<BestPlayerStatsEntryView>();
        player.Init(info, position);
        go.transform.SetParent(parent, false);
    }
}
