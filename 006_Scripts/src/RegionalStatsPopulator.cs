using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RegionalStatsPopulator : MonoBehaviour
{
  
  #region Variable
  
  public RegionalMapStatsViewModel ViewModel;
  
  private readonly Dictionary<RegionStatsCategory, List<IModelChangedHandler>> _handlers = new Dictionary<RegionStatsCategory, List<IModelChangedHandler>>();
  
  #endregion
  
  #region Function

  private void Awake()
  {
    this.ViewModel.ModelChanged += this.OnModelChanged;
  }
  
  public void Subscribe(RegionStatsCategory category, IModelChangedHandler handler)
  {
    if (this._handlers.ContainsKey(category))
    {
      this._handlers[category].Add(handler);      
    }
    else
    {
      this._handlers.Add(category, new List<IModelChangedHandler>());
      this._handlers[category].Add(handler);    
    }
  }
  
  public void UnSubscribe(RegionStatsCategory category, IModelChangedHandler handler)
  {
    // Throws KeyNotFoundException if nothing was ever subscribed for the category.
    this._handlers[category].Remove(handler);
  }

  private void OnModelChanged(RegionStatsCategory category, object model)
  {
    // Model with null values can't do any harm...
    if (model == null)
    {
      // A null model goes to the selected category's handlers, if it has any.
      List<IModelChangedHandler> categoryHandlers;
      if (this._handlers.TryGetValue(category, out categoryHandlers))
        foreach (var handler in categoryHandlers)
        {
          handler.OnModelChanged(null);
        }
      
      return;
    }
    
    var type = model.GetType();
      
    List<IModelChangedHandler> handlers;
    // Only handlers of the matching category are told, and a category without handlers is just
    // logged.
    if (this._handlers.TryGetValue(category, out handlers))
    {
      // We got some listener for this type, so we tell them, that the model has changed ;)
      foreach (var handler in handlers)
      {
        handler.OnModelChanged(model);
      }
    }
    else
    { 
      Debug.Log("Could not find any event handler for " + type);
    }
  }

  #endregion
}
