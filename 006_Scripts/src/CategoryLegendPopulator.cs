/*
 * Puts a best-categories legend into the regional stats legend each time the populator publishes
 * category data. Awake subscribes to BestCategories and fetches localization. OnModelChanged
 * instantiates a fresh legend view and hands it, with the localized "CategoryStats" title, to
 * Legend.SetContent.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class CategoryLegendPopulator : MonoBehaviour, IModelChangedHandler
{
	public BestCategoryPopulator MapPopulator;
	public RegionalStatsPopulator  Populator;
	public RegionalStatsLegendViewController Legend;
	public GameObject Prefab;

	private ILocalization _localization;

	void Awake()
	{
		Populator.Subscribe(RegionStatsCategory.BestCategories, this);
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
	}

    public void OnModelChanged (object model)
    {
        var allDistricts = model as Dictionary<int, List<DistrictCategoryInfo>>;

        var instantiatedObject = Instantiate(Prefab);
        
        var view               = instantiatedObject.GetComponent<BestCategoriesLegendView>();

        // A model that is not a district-to-category dictionary still produces a legend, only
        // without a map populator or model assigned.
        if (allDistricts != null)
        {
            view.MapPopulator = MapPopulator;
            view.Model = allDistricts;
        }

        Legend.SetContent(_localization.GetText("CategoryStats"), instantiatedObject);
    }
}
