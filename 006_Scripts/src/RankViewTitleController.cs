/*
 * Keeps Title as the localized PrefixKey text followed by Suffix, polling each frame and
 * rebuilding only when Suffix changes.
 */
using Evolution;
using UnityEngine;

public class RankViewTitleController : MonoBehaviour
{
  // Localization keys
  
  public string PrefixKey;

  [HideInInspector]
  public string Suffix = string.Empty;

  private ILocalization _localization;

  private string _prevSuffix;

  [HideInInspector]
  public string Title = string.Empty;

  // Use this for initialization
  private void Awake () {
    this._localization = Evolution.Common.ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();	
    // Seeding the previous value from Suffix means the starting suffix triggers no rebuild, so
    // Title stays empty until Suffix changes.
    this._prevSuffix = this.Suffix;
  }
  
  private void SetLocation(string location)
  {
    this._prevSuffix = location;
    this.Title = string.Format("{0} {1}", this._localization.GetText(this.PrefixKey), this.Suffix);	    
  }
  
  
  // Update is called once per frame
  private void Update ()
  {
    if (this._prevSuffix != this.Suffix)
      this.SetLocation(this.Suffix);
  }
}
