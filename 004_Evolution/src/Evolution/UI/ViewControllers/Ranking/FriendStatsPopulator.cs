/*
 * Builds the friend stats list. Awake shows a loading popup and asks the ranking service for
 * friend stats. PopulateFoundStatsOnly then closes the popup, records whether anything came back,
 * and instantiates one FriendStatsElement under Content per entry, handing each cell's
 * FriendStatsViewController its StatsVersusUser. OnFriendsReceived builds cells from a friend list
 * instead, pairing each friend with a stat by UserId.
 */
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

namespace Evolution.UI.ViewControllers.Ranking
{
    public class FriendStatsPopulator : MonoBehaviour
    {
        public Transform Content;

        /// <summary>
        /// Cell prefab. It must carry a FriendStatsViewController, because each instance's
        /// component is fetched and given its model.
        /// </summary>
        public GameObject FriendStatsElement;

        /// <summary>
        /// Set when a response is handled: true for an empty stats array, or for a null or empty
        /// friend list.
        /// </summary>
        public bool NoResultsFound;

        private IPopup _loadingPopup;

        private void Awake()
        {
            var rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
            var localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

            _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.Normal, _loadingPopup);

            // The popup is sent before the request so it is already up while waiting; the callback
            // is where it is killed.
            rankingService.GetFriendStats(PopulateFoundStatsOnly);
        }

        private void OnFriendStatsReceived(StatsVersusUser[] pvpStats)
        {
            var friendsService = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>();
            friendsService.GetFriends(friends => OnFriendsReceived(friends, pvpStats));
        }

        private void OnFriendsReceived(User[] friends, StatsVersusUser[] pvpStats)
        {
            _loadingPopup.Kill();
            NoResultsFound = friends == null || friends.Length == 0;

            if (friends == null)
            {
                return;
            }

            foreach (var user in friends)
            {
                var cell = Instantiate(FriendStatsElement);
                // worldPositionStays false keeps the prefab's local layout relative to Content
                // instead of its world placement.
                cell.transform.SetParent(Content, false);

                var viewController = cell.GetComponent<FriendStatsViewController>();

                if (pvpStats != null)
                {
                    // If a friend has no stat with a matching UserId, or the stats array is null,
                    // the model is built from the user itself, so every friend still gets a cell.
                    var stat = pvpStats.Find(s => s.UserId == user.UserId);
                    viewController.Model = stat ?? StatsVersusUser.FromUser(user);
                }
                else
                {
                    viewController.Model = StatsVersusUser.FromUser(user);
                }
            }
        }

        private void PopulateFoundStatsOnly(StatsVersusUser[] pvpStats)
        {
            _loadingPopup.Kill();
            // True exactly for a zero-length array, in which case the loop below adds no cells.
            NoResultsFound = pvpStats.Length == 0;
            foreach (var pvpStat in pvpStats)
            {
                var cell = Instantiate(FriendStatsElement);
                cell.transform.SetParent(Content, false);

                var viewController = cell.GetComponent<FriendStatsViewController>();
                viewController.Model = pvpStat;
            }
        }
    }
}
