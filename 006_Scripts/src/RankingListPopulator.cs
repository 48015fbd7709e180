/*
 * Fills its own transform with one row per ranked user for the world, state or city ranking chosen
 * by RankType. Awake requests the list from the ranking service behind a loading popup. State and
 * city rankings need the user's zipcode; without it, a popup offers to open the profile screen
 * instead. The service callback stores the returned state or city name and hands the users to
 * OnRankingListReceived, which closes the loading popup and rebuilds the rows in rank order.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI.ViewControllers.Ranking;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using UnityEngine;
using Evolution.UI.Popup;

public class RankingListPopulator : MonoBehaviour
{

  #region Variables
  
  [HideInInspector]
  public string City;
  
  public int Count = 50;

  public GameObject RankingListElement;

  public RankingType RankType;

  [HideInInspector]
  public string State;


  private IPopup _loadingPopup;

  private ILocalization _localization;


  private IRankingService _rankingService;
  #endregion

  #region Methods

  private void Awake()
  {
    this._localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    this._rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
    var userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
    // The request is made once, in Awake, so changing RankType afterwards loads nothing new.
    switch (this.RankType)
    {
      case RankingType.World:
        this._loadingPopup = PopupFactory.Instance.CreateLoadingPopup(this._localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Normal, this._loadingPopup);
        this._rankingService.GetWorldRankingList(this.Count, array => { OnRankingListReceived(array); });
        break;
      case RankingType.State:

        Debug.Log("Zipcode : " + userAuthorization.Zipcode);

        if (string.IsNullOrEmpty(userAuthorization.Zipcode))
          this.ShowNoPostCodePopup();
        else
        {
          this._loadingPopup = PopupFactory.Instance.CreateLoadingPopup(this._localization.GetText("PleaseWait"));
          PopupRequest.Send(PopupPriority.Normal, this._loadingPopup);
          
          this._rankingService.GetStateRankingList(this.Count, userAuthorization.Zipcode,
            delegate(GetRankingStateListResponse response)
            {
              this.State = response.FederalState;
              OnRankingListReceived(response.Users);  
            });
        }

        break;
      case RankingType.City:

        if (string.IsNullOrEmpty(userAuthorization.Zipcode))
          this.ShowNoPostCodePopup();
        else
        {
          this._loadingPopup = PopupFactory.Instance.CreateLoadingPopup(this._localization.GetText("PleaseWait"));
          PopupRequest.Send(PopupPriority.Normal, this._loadingPopup);
          this._rankingService.GetCityRankingList(this.Count, userAuthorization.Zipcode,
            delegate(GetRankingListByCityResponse response)
            {
              this.City = response.City;
              OnRankingListReceived(response.Users);  
            });
        }
        break;
      default:
        // Any RankType other than the three handled values throws.
        throw new ArgumentOutOfRangeException();
    }

  }

  private void OnRankingListReceived(UserRankElement[] rankElements)
  {
    // Relies on _loadingPopup having been created before the request; the missing-zipcode paths
    // never reach here.
    this._loadingPopup.Kill();
    // Old rows are destroyed first, so a repeated result does not stack onto earlier ones.
    this.transform.DestroyChildren();
    var sortedElements = new List<UserRankElement>();
    sortedElements.AddRange(rankElements);

    // Copies the array, then sorts ascending by Rank, so ranks arriving as 3, 1, 2 are shown as 1,
    // 2, 3.
    sortedElements.Sort((x, y) => x.Rank.CompareTo(y.Rank));
    
    foreach (var userRankElement in sortedElements)
    {
      var element = Instantiate(this.RankingListElement);
      // Passing false keeps the prefab's local layout. SetAsLastSibling appends each row, so the
      // sibling order follows the sorted order.
      element.transform.SetParent(this.transform, false);
      element.transform.SetAsLastSibling();

      UserRankElementViewController viewController;
      // A row whose prefab lacks the view controller is still added, just left without data.
      if (element.TryGetComponent(out viewController))
        viewController.Model = userRankElement;
    }
  }
  
  private void ShowNoPostCodePopup()
  {
    var options = new Dictionary<PopupElements, string>
    {
      {PopupElements.Title, this._localization.GetText("NoPostCodeFoundTitle")},
      {PopupElements.Message, this._localization.GetText("NoPostCodeFoundDesc")},
      {PopupElements.PositiveButton, this._localization.GetText("Yes")},
      {PopupElements.NegativeButton, this._localization.GetText("No") },
    };

    // Only the positive answer acts, by switching to the profile editing screen; the negative
    // answer does nothing here.
    var popup = PopupFactory.Instance.Create(options, PopupElements.Title | PopupElements.Message | PopupElements.NegativeButton | PopupElements.PositiveButton, response =>
    {
      if (response == PopupElements.PositiveButton)
      {
        ScreenManager.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.ChangeProfile);
      }

    });

    PopupRequest.Send(PopupPriority.Normal, popup);
  }
  #endregion
}
