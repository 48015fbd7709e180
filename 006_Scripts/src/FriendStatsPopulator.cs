/*
 * Builds the friend statistics list. Awake shows a please-wait popup and asks the ranking service
 * for friend stats. PopulateFoundStatsOnly is the callback: it kills the popup, sets
 * NoResultsFound and creates one FriendStatsElement per returned stat. OnFriendsReceived instead
 * builds the list from friends, pairing each friend with a matching stat or with a stat built from
 * the user.
 */
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

public class FriendStatsPopulator : MonoBehaviour
{
    public Transform Content;
    private IPopup _loadingPopup;
    public GameObject FriendStatsElement;
    public bool NoResultsFound;

    private void Awake()
    {
        var rankingService = WebserviceLocator.Instance.GetService<IRankingService>();
        var localization = ServiceContainer.Instance.GetService<ILocalization>();
        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Medium, _loadingPopup);

        rankingService.GetFriendStats(PopulateFoundStatsOnly);
    }

    /// <summary>
    /// Fetches the friend list and passes it, together with the stats given here, to
    /// OnFriendsReceived.
    /// </summary>
    private void OnFriendStatsReceived(StatsVersusUser[] pvpStats)
    {
        var friendManager = ServiceContainer.Instance.GetService<IFriendManager>();
        friendManager.GetFriends(friends => OnFriendsReceived(friends, pvpStats));
    }

    /// <summary>
    /// Null and empty friend arrays both set NoResultsFound. A friend with no stat of the same
    /// UserId gets StatsVersusUser.FromUser instead, as does every friend when pvpStats is null, so
    /// each friend still gets a row. For example, stats for ids 3 and 7 with friends 3 and 5 give a
    /// stats row for 3 and a FromUser row for 5.
    /// </summary>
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
            var go = Instantiate(FriendStatsElement);
            go.transform.SetParent(Content, false);
            var friendStatsViewController = go.GetComponent<FriendStatsViewController>();

            if (pvpStats != null)
            {
                var pvpStat = pvpStats.Find(stat => stat.UserId == user.UserId);
                friendStatsViewController.Model = pvpStat ?? StatsVersusUser.FromUser(user);
            }
            else
            {
                friendStatsViewController.Model = StatsVersusUser.FromUser(user);
            }
        }
    }

    /// <summary>
    /// Only users with returned stats get rows here. A null array sets NoResultsFound and adds
    /// nothing.
    /// </summary>
    private void PopulateFoundStatsOnly(StatsVersusUser[] pvpStats)
    {
        _loadingPopup.Kill();
        NoResultsFound = pvpStats == null || pvpStats.Length == 0;
        if (pvpStats == null)
        {
            return;
        }
        foreach (var pvpStat in pvpStats)
        {
            var go = Instantiate(FriendStatsElement);
            go.transform.SetParent(Content, false);
            var friendStatsViewController = go.GetComponent<FriendStatsViewController>();
            friendStatsViewController.Model = pvpStat;
        }
    }
}
