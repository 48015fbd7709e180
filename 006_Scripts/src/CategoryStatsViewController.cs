/*
 * Shows one cell per category with its correct-answer rate, ordered from highest to lowest.
 * Setting Model first rebuilds placeholder cells for every category the player owns, then
 * overwrites or adds cells from the incoming stats, matching them by category id.
 * _categoryIdToViewPairs is the lookup that both steps and the final reordering share.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using QuizCore;
using UnityEngine;

public class CategoryStatsViewController : MonoBehaviour, IViewModel<CategoryStats[]>
{
	private CategoryStats[] _model;
	private readonly Dictionary<string, CategoryStatsCellView> _categoryIdToViewPairs = new Dictionary<string, CategoryStatsCellView>();
	public GameObject CellPrefab;

    public CategoryStats[] Model
	{
		get
		{
			return _model;
		}
		set
		{
			_model = value;

		    // Placeholders must exist before Populate runs, so real stats replace them instead of
		    // creating duplicate cells.
		    CreateDefaultItems();
			Populate();
		}
	}

	private void Populate()
	{
		foreach (var model in _model)
		{
			// Stats for a category that already has a placeholder reuse that cell. Categories
			// without one, including unbought ones, still get a new cell.
			if (_categoryIdToViewPairs.ContainsKey(model.Category))
			{
				_categoryIdToViewPairs[model.Category].Model = model;
			}
			else
			{
				var instantiatedObject = Instantiate(CellPrefab);
				instantiatedObject.transform.SetParent(transform, false);
				CategoryStatsCellView cellView;
				if (instantiatedObject.TryGetComponent(out cellView))
				{
					cellView.Model = model;
					_categoryIdToViewPairs.Add(model.Category, cellView);
				}
				else
				{
					Destroy(instantiatedObject);
				}
			}
		}

		List<CategoryStatsCellView> cellViews = new List<CategoryStatsCellView>();
		foreach (var keyValuePair in _categoryIdToViewPairs)
		{
			cellViews.Add(keyValuePair.Value);
		}
		
		// Sorted by Progress in descending order, e.g. 0.9, 0.5, 0.0. Each cell's sibling index is
		// then set to its rank, which fixes its on-screen order.
		cellViews.Sort((x, y) => y.Progress.CompareTo(x.Progress));

		for (int i = 0; i < cellViews.Count; i++)
		{
			var key = cellViews[i].CategoryKey;
            
            // The lookup goes by CategoryKey. If it fails, the key is logged and that cell keeps
            // its current place.
            try
            {
                _categoryIdToViewPairs[key].transform.SetSiblingIndex(i);
            }
            catch (Exception)
            {
                Debug.Log("Could not find key for " + key);
            }
        }
	}

    private void CreateDefaultItems()
    {
        // Each rebuild starts empty, so cells and dictionary entries from an earlier model never
        // carry over.
        transform.DestroyChildren();
        _categoryIdToViewPairs.Clear();

        var categories = CategoryIdToString.Categories;
       
        foreach (var category in categories)
        {
            if (!HasBoughtCategory(category.Value))
            {
                continue;
            }

            var instantiatedObject = Instantiate(CellPrefab);
            instantiatedObject.transform.SetParent(transform, false);
            CategoryStatsCellView cellView;
            var key = category.Key.ToString();

            // The placeholder model uses "0" for both remaining values and is shown until Populate
            // replaces it with real stats for that key.
            var model = new CategoryStats(key, "0", "0");

            if (instantiatedObject.TryGetComponent(out cellView))
            {
                cellView.Model = model;
                _categoryIdToViewPairs.Add(model.Category, cellView);
            }
            else
            {
                Destroy(instantiatedObject);
            }
        }
    }

    private bool HasBoughtCategory(string category)
    {
        IAPIdentifier identifier;

        // A category counts as owned when it has no billing identifier, or when PlayerPrefs holds
        // "1" under that identifier.
        if (BillingIdentifier.CategoryToIdentifier.TryGetValue(category, out identifier))
        {
            return PlayerPrefs.GetString(identifier.Id, "0") == "1";
        }
        
        return true;
    }
}
