/*
 * Holds one regional statistics model per category and raises ModelChanged when the selection
 * moves to another category; Next and Previous cycle through the categories.
 */
using System.Collections.Generic;
using Evolution.Ranking.RestModel;
using UnityEngine;

public class RegionalMapStatsViewModel : MonoBehaviour
{
  #region Event

  public event ModelChanged<object> ModelChanged;
  
  #endregion
  #region Variable declaration

  private readonly Dictionary<RegionStatsCategory, object> _models = new Dictionary<RegionStatsCategory, object>();




  /// <summary>
  /// -1 means nothing is selected yet, so the first SetModel fires for any category and Next
  /// selects 0.
  /// </summary>
  private int _index = -1; // Small hack, because 0 is the first value in the enum


  #endregion

  #region Functions

  public void Init(GetRegionalMapStatsResponse models)
  {
    // Dictionary.Add throws on a key already present, so Init can succeed only once per instance.
    this._models.Add(RegionStatsCategory.BestPlayers, models.BestPlayers);
    this._models.Add(RegionStatsCategory.BestCategories, models.CategoryStats);
    this._models.Add(RegionStatsCategory.MostMatches, models.MostMatches);
    this._models.Add(RegionStatsCategory.BestCities, models.BestCities);
    
    this.SetModel(RegionStatsCategory.BestPlayers);
  }
  
  public void SetModel(RegionStatsCategory category)
  {
    var index = (int)category;
    
    // Reselecting the current category raises nothing. A category without a stored model is
    // ignored and the selection stays.
    if (this._index == index)
      return;

    object model;
    if (this._models.TryGetValue(category, out model))
    {
      this._index = index;
      if (this.ModelChanged != null)
        this.ModelChanged(category, model);
    }
  }

  public void Next()
  {
    // With four models, index 3 wraps to 0. The number is cast back to a category, so cycling
    // reaches only categories numbered 0 to Count - 1.
    var index = (this._index + 1) % this._models.Count;
    this.SetModel((RegionStatsCategory) index);
  }
  
  public void Previous()
  {
    if (this._index == 0)
    {
      var index = this._models.Count - 1;      
      this.SetModel((RegionStatsCategory) index);

    }
    else
    {
      var index = this._index - 1;
      this.SetModel((RegionStatsCategory) index);
    }
  }

  #endregion
}
