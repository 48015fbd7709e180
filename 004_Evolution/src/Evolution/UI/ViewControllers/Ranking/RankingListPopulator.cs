/*
 * Fills its own transform with one row per ranked user for the world, state or city ranking chosen
 * by RankType. Awake resolves the services, shows a loading popup and starts the request. State
 * and city requests need the user's zipcode; when it is missing, a prompt is shown instead. The
 * response callback closes the loading popup, clears existing rows, sorts users by rank and
 * instantiates RankingListElement for each, handing the user to its view controller. The state or
 * city name from the response is kept in State or City.
 */
namespace Evolution.UI.ViewControllers.Ranking
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Common;
    using Popup;
    using Evolution.Ranking;
    using Social;
    using UnityEngine;
    using Webservice;
    using Webservice.Interfaces;
    using Webservice.RestModels;

    public class RankingListPopulator : MonoBehaviour
    {
        public int Count = 50;
        public RankingType RankType = RankingType.World;
        public GameObject RankingListElement;
        private IPopup _loadingPopup;
        private ILocalization _localization;

        private IRankingService _rankingService;

        [HideInInspector]
        public string State;

        [HideInInspector]
        public string City;

        /// <summary>
        /// The request starts in Awake, so RankType and Count must be set in the inspector or
        /// before the object becomes active; changing them later has no effect.
        /// </summary>
        private void Awake()
        {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            _rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
            var userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();


            switch (RankType)
            {
                case RankingType.World:

                    _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                    PopupRequest.Send(PopupPriority.Normal, _loadingPopup);
                    _rankingService.GetWorldRankingList(Count, OnRankingListReceived);
                    break;
                case RankingType.State:
                    Debug.Log("Zipcode : " + userAuthorization.Zipcode);
                    if(string.IsNullOrEmpty(userAuthorization.Zipcode))
                        ShowNoPostCodePopup();
                    else
                    {
                        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                        PopupRequest.Send(PopupPriority.Normal, _loadingPopup);
                        // The callback records the region name before building rows, so State is
                        // already set once the rows exist.
                        _rankingService.GetStateRankingList(Count, userAuthorization.Zipcode, (response) => 
                        {
                            State = response.FederalState;
                            OnRankingListReceived(response.Users);
                        });
                    }
                    break;
                case RankingType.City:
                    if(string.IsNullOrEmpty(userAuthorization.Zipcode))
                        ShowNoPostCodePopup();
                    else
                    {
                        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                        PopupRequest.Send(PopupPriority.Normal, _loadingPopup);
                        _rankingService.GetCityRankingList(Count, userAuthorization.Zipcode, (response) =>
                        {
                            City = response.City;
                            OnRankingListReceived(response.Users);
                        });
                    }
                    
                    break;
                default:
                    // Any RankType value other than the three handled ones throws.
                    throw new ArgumentOutOfRangeException(); 
            }
        }

        /// <summary>
        /// Runs once per completed request with the returned users. Existing children are destroyed
        /// first, so a null array leaves the list empty.
        /// </summary>
        private void OnRankingListReceived(UserRankElement[] rankElements)
        {
            
            _loadingPopup.Kill();
            transform.DestroyChildren();

            if (rankElements == null)
                return;

            var sortedElements = new List<UserRankElement>();
            sortedElements.AddRange(rankElements);

            // Rows are built in ascending Rank order whatever order the service returned, e.g.
            // ranks 3, 1, 2 become 1, 2, 3. List.Sort is not stable, so equal ranks may appear in
            // any order.
            sortedElements.Sort((x,y)=>x.Rank.CompareTo(y.Rank));

            foreach (var element in sortedElements)
            {
                var nextInstance = Instantiate(RankingListElement);
                // worldPositionStays false keeps the prefab's local layout under this transform.
                // SetAsLastSibling appends each row after the previous one, preserving the sorted
                // order.
                nextInstance.transform.SetParent(transform, false);
                nextInstance.transform.SetAsLastSibling();
                UserRankElementViewController nextElement;
                // A prefab without UserRankElementViewController still yields a row, just without
                // a model.
                if (nextInstance.TryGetComponent(out nextElement))
                {
                    nextElement.Model = element;
                }
            }
        }

        private void ShowNoPostCodePopup()
        {
            var elements = new Dictionary<PopupElements, string> 
            {
                { PopupElements.Title, _localization.GetText("NoPostCodeFoundTitle") },
                { PopupElements.Description, _localization.GetText("NoPostCodeFoundDesc") },
                { PopupElements.Yes, _localization.GetText("Yes") },
                { PopupElements.No, _localization.GetText("No") },
            };

            // Only the Yes answer acts: it runs the command registered as
            // OnShowNoPostCodePopupYesClicked if one exists. Any other answer does nothing here.
            var popup = PopupFactory.Instance.Create(elements, PopupElements.YesAndNoWithTitleAndDesc, response=>{
                    if(response == PopupElements.Yes )
                    {
                        var command = ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("OnShowNoPostCodePopupYesClicked");
                        if (command != null)
                            command.Invoke();
                    }
                });

            PopupRequest.Send(PopupPriority.Normal, popup);
        }
    }
}
