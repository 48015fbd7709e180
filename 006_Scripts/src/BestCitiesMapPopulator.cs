/*
 * Draws a marker per top city on the slippy map whenever RegionalStatsPopulator delivers best-city
 * results. Each marker is a won/lost/drawn pie chart scaled by the city's Elo.
 */
using Evolution;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class BestCitiesMapPopulator : MonoBehaviour, IModelChangedHandler
{
    public RegionalStatsPopulator Populator;
    public SlippyMapMarkersController MarkersController;
    public GameObject Prefab;

	void Awake()
	{
        Populator.Subscribe(RegionStatsCategory.BestCities, this);
	}

    public void OnModelChanged(object model)
    {
        var m = model as BestCitiesResponse;
        if (m == null || m.TopCities == null)
        {
            Debug.Log("Model was null");
            return;
        }

        // Both bounds start at 0, so the range always covers 0. Elo 750 and 1500 give scales 0.85
        // and 1.0.
        int minElo = 0;
        int maxElo = 0;
        foreach (var info in m.TopCities)
        {
            minElo = Mathf.Min(minElo, info.Elo);
            maxElo = Mathf.Max(maxElo, info.Elo);
        }
        // Old markers are removed only once the data has passed the null checks, so a null result
        // leaves them up.
        MarkersController.ClearMarkers();

        foreach (var info in m.TopCities)
        {
            var go = Instantiate(Prefab);
            var pieChart = go.GetComponent<TotalMatchesPieChartController>();
            pieChart.Init(info.Won, info.Lost, info.Drawn, info.Total, info.City);
            go.transform.localScale = Vector3.one* Mathf.Lerp(0.7f,1, Mathf.InverseLerp(minElo, maxElo, info.Elo));
            MarkersController.AddMarker(info.City, new[] {info.Longitude,info.Latitude}, go);
        }
    }
}
