/*
 * Shows exactly one of the world, state and city ranking contents to match the selected tab.
 */
using UnityEngine;

public class RankingScreenViewController : MonoBehaviour
{
  public GameObject CityRankingContent;

  public GameObject StateRankingContent;

  public GameObject WorldRankingContent;

  #region Methods

  public void OnTabChanged(int index)
  {
    // Index 0 is world, 1 is state and 2 is city. Any other index only logs an error and leaves
    // the current visibility unchanged.
    switch (index)
    {
      case 0: //World
        this.WorldRankingContent.SetActive(true);
        this.StateRankingContent.SetActive(false);
        this.CityRankingContent.SetActive(false);
        break;
      case 1:
        this.WorldRankingContent.SetActive(false);
        this.StateRankingContent.SetActive(true);
        this.CityRankingContent.SetActive(false);
        break;
      case 2:
        this.WorldRankingContent.SetActive(false);
        this.StateRankingContent.SetActive(false);
        this.CityRankingContent.SetActive(true);
        break;
      default:
        Debug.LogError("Unexpected index... Could not handle changes");
        break;
      
    }
  }

  #endregion
}
