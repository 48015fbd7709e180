/*
 * Builds a best-players legend each time RegionalStatsPopulator reports and shows it under the
 * localized "TopDistrictPlayers" title. If the model is not a BestPlayerStatsReponse, the legend
 * is still created and shown, just without a model.
 */
using Evolution;
using Evolution.Common;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class BestPlayersLegendPopulator : MonoBehaviour, IModelChangedHandler
{
    public RegionalStatsLegendViewController View;
    public RegionalStatsPopulator Populator;

    public GameObject Prefab;

    private ILocalization _localization;

    void Awake()
    {
        Populator.Subscribe(RegionStatsCategory.BestPlayers, this);
        _localization = ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<Evolution.ILocalization>();
    }
    public void OnModelChanged(object model)
    {
        var go = Instantiate(Prefab);
        var legend = go.GetComponent<BestPlayersLegendViewController>();
        var m = model as BestPlayerStatsReponse;
        if (m != null)
        {
            legend.Model = m;
        }
        View.SetContent(_localization.GetText("TopDistrictPlayers"), go);
    }
}
