/*
 * Fills two containers from a best-cities response. It adds one entry per top city, then the
 * player's own city in its own container, but only when no top city has the same City value.
 */
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;

/// <summary>
/// Lists the top cities, and the player's own city below them when it is not among them.
/// </summary>
public class TopCitiesLegendViewController : MonoBehaviour, IViewModel<BestCitiesResponse>
{
    public GameObject Prefab;
    public Transform TopCitiesContainer;
    public Transform MyCityContainer;
    public bool ShowOwnCity;

    private BestCitiesResponse _model;

    public BestCitiesResponse Model
    {
        get { return _model; }
        set
        {
            _model = value;
            // TopCities may be null, and then only the player's own city can appear.
            if (value.TopCities != null)
            {
                foreach (var city in value.TopCities)
                    CreateEntry(city, TopCitiesContainer);
            }
            // Exists requires TopCities to be a List. ShowOwnCity is worked out again on each
            // assignment.
            ShowOwnCity = value.MyCity != null && (value.TopCities == null || !value.TopCities.Exists(c => c.City == value.MyCity.City));
            if (ShowOwnCity)
                CreateEntry(value.MyCity, MyCityContainer);
        }
    }

    private void CreateEntry(BestCityStatsInfo info, Transform parent)
    {
        var go = Instantiate(Prefab);
        // The model is set before parenting, so the entry is bound before it is placed in the
        // container.
        go.GetComponent<BestCityLegendEntryView>().Model = info;
        go.transform.SetParent(parent, false);
    }
}
