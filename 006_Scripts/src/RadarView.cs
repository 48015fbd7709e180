/*
 * Places geolocated items on a circular radar panel around a center coordinate. Assigning Model or
 * calling AdjustRadius sends each item through UpdateVisibility, which shows only items whose
 * Radius is within CurrentRadius. Visible items then go through UpdatePosition, which turns the
 * bearing from the center and the item's Radius into a polar position scaled to the panel's half
 * width. Both paths recount VisibleItems, but only the Model setter raises ItemsChanged. Clicks
 * reach listeners as local panel coordinates through OnItemClicked.
 */
using System;
using System.Collections.Generic;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RadarView : MonoBehaviour, IViewModel<List<IRadarItem>>, IPointerClickHandler
{

  #region Event

  /// <summary>
  /// Each time Model is set, subscribers receive every item of the new list, visible or not.
  /// </summary>
  public event Action<IRadarItem[]> ItemsChanged
  {
    add
    {
      this._itemsChanged += value;
    }
    remove
    {
      this._itemsChanged -= value;
    }
  }

  #endregion

  #region Variable

  public float CenterLatitude;

  public float CenterLongitude;

  [Header("Radar settings")] 
  public float MinRadius = 5;

  public float MaxRadius = 50;

  [Range(0, 1)]
  public float CenterOffsetNormalized = 0.1f;
    
  public RectTransform Transform;

  public List<IRadarItem> Model
  {
    get
    {
      return this._model;
    }
    set
    {
      this._model.Clear();
      this._model = value;
      // Newly assigned items are placed instantly, while AdjustRadius lets them move; hidden items
      // are not repositioned.
      for (int i = 0; i < this._model.Count; i++)
      {
        this.UpdateVisibility(this._model[i]);
        if (this._model[i].IsVisible)   
          this.UpdatePosition(this._model[i], true);
      }
      
      var visibleItems = this._model.FindAll(item => {return item.IsVisible;});
      this.VisibleItems = visibleItems.Count;
      
      if (this._itemsChanged != null)
        this._itemsChanged(value.ToArray());
    }
  }
  
  public OnItemClicked OnItemClicked;

  public float CurrentRadius = 50;

  public int VisibleItems { get; private set; }


  private Action<IRadarItem[]> _itemsChanged;

  private List<IRadarItem> _model = new List<IRadarItem>();

  #endregion

  #region Method

  private void Awake()
  {
  }

  /// <summary>
  /// Clamps the request into [MinRadius, MaxRadius], so 80 becomes 50 with the defaults. It then
  /// reapplies visibility and positions without the instant flag and without raising ItemsChanged.
  /// </summary>
  public void AdjustRadius(float radius)
  {
    this.CurrentRadius = Mathf.Clamp(radius, this.MinRadius, this.MaxRadius);
    
    for (int i = 0; i < this._model.Count; i++)
    {
      this.UpdateVisibility(this._model[i]);
      if (this._model[i].IsVisible)
        this.UpdatePosition(this._model[i]);
    }

    
    var visibleItems = this._model.FindAll(item => {return item.IsVisible;});
    this.VisibleItems = visibleItems.Count;
  }

  /// <summary>
  /// Returns the bearing from A to B (given in degrees) in degrees in [0, 360], mirrored so it
  /// grows counter-clockwise. Mathf.Sin and Mathf.Cos take radians.
  /// </summary>
  float GetAngleFromCoordinate(float latA, float longA, float latB, float longB)
  {

    float longDiff = (longB- longA) * Mathf.Deg2Rad;
    latA *= Mathf.Deg2Rad;
    latB *= Mathf.Deg2Rad;
    float y = Mathf.Sin(longDiff) * Mathf.Cos(latB);
    float x = Mathf.Cos(latA)*Mathf.Sin(latB) - Mathf.Sin(latA)*Mathf.Cos(latB)*Mathf.Cos(longDiff);
    float result = Mathf.Atan2(y, x);

    result = (57.29578f * result); // Convert to degree
    // The modulo maps the Atan2 degrees onto [0, 360); subtracting from 360 then mirrors the
    // value, so 90 becomes 270 and 0 becomes 360.
    result = (result + 360.0f) % 360.0f;
    result = 360.0f - result;

    return result;
  }

  
  void UpdatePosition(IRadarItem item, bool doInstantly = false)
  {

    float angle = GetAngleFromCoordinate(this.CenterLatitude, this.CenterLongitude, item.Latitude, item.Longitude);
    
    float halfWidth = this.Transform.rect.width * .5f;

    // An inner ring of this radius is kept free, so even the nearest item sits outside it.
    float offsetRadius = halfWidth * this.CenterOffsetNormalized; // Radius offset is exclusiv

    // Example: width 200, offset 0.1, MinRadius 5, CurrentRadius 50 and item.Radius 27.5.
    // InverseLerp gives 0.5, scaled by 0.9 to 0.45, which is 45 units; adding the offset of 10
    // gives a magnitude of 55. An item at CurrentRadius lands at 100, the panel edge, and one
    // below MinRadius clamps to 10.
    float normalizedMaxRadius = Mathf.InverseLerp(this.MinRadius, this.CurrentRadius, item.Radius);
    normalizedMaxRadius = normalizedMaxRadius * (1.0f - this.CenterOffsetNormalized);

    float radiusWithoutOffset = normalizedMaxRadius * halfWidth;
    
    float magnitude = offsetRadius + (radiusWithoutOffset);
    
    item.SetPosition(magnitude, angle, doInstantly);
  }

  private void UpdateVisibility(IRadarItem item)
  {
    // An item exactly at CurrentRadius still counts as visible.
    if (item.Radius <= this.CurrentRadius)
    {
      item.Show();
    }
    else
    {
      item.Hide();
    }
  }


  public void OnPointerClick(PointerEventData eventData)
  {
    Vector2 localPosition;
    // Converts the screen point into the panel's local space using the press camera; listeners get
    // this position, not an item.
    RectTransformUtility.ScreenPointToLocalPointInRectangle(this.Transform, eventData.position, eventData.pressEventCamera, out localPosition);

    if (this.OnItemClicked != null)
      this.OnItemClicked.Invoke(localPosition);
  }

  #endregion

}

/// <summary>
/// Serializable concrete subclass of UnityEvent&lt;Vector2&gt;, so the click event can be wired up
/// in the inspector.
/// </summary>
[Serializable]
public class OnItemClicked : UnityEvent<Vector2> { }
