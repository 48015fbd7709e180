/*
 * Activates exactly one of the first three Content objects to match the selected tab.
 */
using System;
using UnityEngine;

public class RegionalStatsTabController : MonoBehaviour
{

  public GameObject[] Content;

  #region Methods

  public void OnTabChanged(int index)
  {
    // Fewer than three entries, or a null one, throws partway through and is only logged, so
    // SetActive calls made before the throw stay applied. Other indices change nothing.
    try
    {
      switch (index)
      {
        case 0: // Best
          this.Content[0].SetActive(true);
          this.Content[1].SetActive(false);
          this.Content[2].SetActive(false);
          break;
        case 1:
          this.Content[0].SetActive(false);
          this.Content[1].SetActive(true);
          this.Content[2].SetActive(false);
          break;
        case 2: // Matches
          this.Content[0].SetActive(false);
          this.Content[1].SetActive(false);
          this.Content[2].SetActive(true);
          break;
      }
    }
    catch (Exception e)
    {
      Debug.LogError(e);
    }
  }
  
  #endregion
}
