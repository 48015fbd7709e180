/*
 * Shows a titled legend for the regional stats map and fades it while the map reports IsDirty or
 * transparency is forced.
 */
using UnityEngine;
using UnitySlippyMap.Map;

public class RegionalStatsLegendViewController : MonoBehaviour {
  
  #region Variable

  public string Title;

  public GameObject ContentContainer;

  private GameObject _currentContent;

  private MapBehaviour _map;

  private CanvasGroup _group;

  private bool _alwaysTransparent;

  #endregion

  #region Function

  private void Awake()
  {
    this._group = this.GetComponent<CanvasGroup>();
    if (this.ContentContainer == null)
      Debug.LogWarning("Content container was not set!");
  }
  
  public void Init(MapBehaviour map)
  {
    this._map = map;
  }
  
  public void SetContent(string title, GameObject content)
  {
    this.Title = title;

    if (this._currentContent != null)
    {
      // The previous content object is destroyed, so the legend keeps only the content it was last
      // given.
      Destroy(this._currentContent);
    }

    this._currentContent = content;
    // Passing false keeps the content's local layout when it moves under the container.
    this._currentContent.transform.SetParent(this.ContentContainer.transform, false);
  }

  public void ToggleTransparency(bool isOn)
  {
    // Turning the toggle off forces transparency regardless of the map.
    this._alwaysTransparent = !isOn;
  }
  
  // Update is called once per frame
  private void Update ()
  {
    if (this._map == null)
      return;

    // Alpha eases toward 0.3 when forced or while the map is dirty, and toward 1 otherwise. At 60
    // fps the factor is about 0.083, closing roughly 8% of the gap per frame. Before Init, the
    // alpha is left alone.
    this._group.alpha = this._alwaysTransparent ? Mathf.Lerp(this._group.alpha, 0.3f, Time.deltaTime * 5f) : Mathf.Lerp(this._group.alpha, this._map.IsDirty ? 0.3f : 1f, Time.deltaTime * 5f);
  }
  #endregion
}
