/*
 * Listens for best-city results from RegionalStatsPopulator, subscribing in Awake. On each update
 * it builds a fresh top-cities legend from the prefab and passes it to the legend view under the
 * localized "BestCities" title. Models of any other type log an error and are dropped.
 */
using Evolution;
using Evolution.Common;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class BestCitiesLegendPopulator : MonoBehaviour, IModelChangedHandler
{
    public RegionalStatsPopulator Populator;
    public RegionalStatsLegendViewController Legend;

    public GameObject Prefab;

    private ILocalization _localization;

    void Awake()
    {
        Populator.Subscribe(RegionStatsCategory.BestCities, this);
        _localization = ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<Evolution.ILocalization>();
    }

    public void OnModelChanged(object model)
    {
        var m = model as BestCitiesResponse;
        if (m == null)
        {
            Debug.LogError("Model was null");
            return;
        }
        var go = Instantiate(Prefab);
        var legend = go.GetComponent<TopCitiesLegendViewController>();
        legend.Model = m;
        Legend.SetContent(_localization.GetText("BestCities"), go);
	}
}
