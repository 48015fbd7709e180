/*
 * Builds a toggle list of categories from a map of category id to district results. Each key gets
 * one prefab entry, and the entries are sorted by localized name. Picking an entry looks up that
 * category's list and hands it to MapPopulator, which redraws the map markers. A non-empty Model
 * also switches on the first toggle in sorted order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;
using UnityEngine.UI;

public class BestCategoriesLegendView : MonoBehaviour, IViewModel<Dictionary<int, List<DistrictCategoryInfo>>>
{
    public GameObject Prefab;
    public Transform ToggleGroupContainer;
    public ToggleGroup ToggleGroup;
    public BestCategoryPopulator MapPopulator;
    
    private readonly Dictionary<int,Toggle> _toggles = new Dictionary<int, Toggle>();
    private List<GameObject> _items = new List<GameObject>();

    public Dictionary<int, List<DistrictCategoryInfo>> Model
    {
        get { return _model; }
        set
        {
            _model = value; 
            // A null or empty model keeps the entries that already exist. A non-empty model replaces
            // them.
            if (value == null || value.Count == 0)
            {
                return;
            }
            foreach (var item in _items)
            {
                Destroy(item);
            }
            _items.Clear();
            _toggles.Clear();
            foreach (var pair in value)
            {
                var cat = pair.Key;
                InstantiateEntry(cat);
            }
            // Ordinal comparison follows character codes rather than culture rules, so "Zoo" sorts
            // before "art".
            _items.Sort((x,y) => string.Compare(x.GetComponent<BestCategoryLegendEntry>().CategoryName, y.GetComponent<BestCategoryLegendEntry>().CategoryName, StringComparison.Ordinal));
            // Sibling order under the container follows the sorted list, so the layout shows
            // entries in that order.
            for(int i= 0; i < _items.Count;i++)
            {
                _items[i].transform.SetSiblingIndex(i);
            }
            // The model is non-empty here and each key made an item, so first is never null.
            var first = _items.FirstOrDefault();
            var tgl = first.GetComponent<Toggle>();
            tgl.isOn = true;

        }
    }

    private void InstantiateEntry(int id)
    {
        var go = Instantiate(Prefab);
        go.transform.SetParent(ToggleGroupContainer,false);
        var entry = go.GetComponent<BestCategoryLegendEntry>();
        entry.Init(id, ToggleGroup);
        entry.CategoryChanged += OnCategoryChanged;
        _toggles.Add(id,entry.Toggle);
        _items.Add(go);
    }

    private void OnCategoryChanged(int categoryId)
    {
        List<DistrictCategoryInfo> infos;
        if (_model.TryGetValue(categoryId, out infos))
        {
            MapPopulator.Model = infos;
        }
    }

    private Dictionary<int, List<DistrictCategoryInfo>> _model;
}
