/*
 * Each frame, builds a localized string from a RadarView's visible item count and radius and
 * stores it in Text.
 */
using Evolution;
using UnityEngine;

public class RadarVisibleItemsLabel : MonoBehaviour
{
  
  public RadarView Radar;

  public string Text;

  private ILocalization   _localization;


  private string _text;
  
  
  private void Awake()
  {
    this._localization =  Evolution.Common.ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    this._text = this._localization.GetText("RadarDistanceText");
  }

  private void Update()
  {
    // The template gets the visible count and the radius. German shows the stored kilometres;
    // other languages convert to miles, so 50 km becomes about 31.07.
    var radarDistance = string.Format(this._text, this.Radar.VisibleItems, 
    this._localization.Language == SystemLanguage.German ? this.Radar.CurrentRadius : KilometresToMiles(this.Radar.CurrentRadius));
      
    var unit = this._localization.Language == SystemLanguage.German? "km" : "mi.";
    this.Text = string.Format("{0} {1}", radarDistance, unit);
  }
  
  private float KilometresToMiles(float km)
  {
    return km * 0.621371f;
  }
}
