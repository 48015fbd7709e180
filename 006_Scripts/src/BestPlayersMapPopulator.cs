/*
 * Places one numbered marker on the slippy map for each best player whenever the regional stats
 * populator publishes a best-players model. Awake subscribes to that populator, so Populator must
 * be assigned before the component wakes, and each OnModelChanged replaces every existing marker.
 */
using Evolution.Ranking.RestModel;
using UnityEngine;

public class BestPlayersMapPopulator : MonoBehaviour, IModelChangedHandler
{
	public GameObject              Prefab;
	public RegionalStatsPopulator  Populator;
	public SlippyMapMarkersController MarkersController;

	public BestPlayersMapPopulator()
	{ }

	void Awake()
	{
		Populator.Subscribe(RegionStatsCategory.BestPlayers, this);
	}

	public void OnModelChanged (object model)
	{
        var playerModel = model as BestPlayerStatsReponse;

        if (playerModel == null)
        {
            Debug.Log("Model was null");
            return;
        }

        // Clearing first stops markers from an earlier model from piling up beside the new ones.
        MarkersController.ClearMarkers();

        for (int i = 0; i < playerModel.BestPlayers.Count; i++)
        {
            var instantiatedIcon = Instantiate(Prefab);
            var viewController   = instantiatedIcon.GetComponent<StatsPositionIconView>();

            // The rank label is 1-based, so the first list entry shows "1". The coordinate pair is
            // passed longitude first, then latitude.
            viewController.Init(playerModel.BestPlayers[i], (i + 1).ToString());
            MarkersController.AddMarker(instantiatedIcon.name, new[] { playerModel.BestPlayers[i].Longitude, playerModel.BestPlayers[i].Latitude }, instantiatedIcon);
        }
    }
}
