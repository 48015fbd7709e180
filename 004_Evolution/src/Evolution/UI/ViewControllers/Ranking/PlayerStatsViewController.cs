/*
 * Shows the local player's statistics and world rank. Awake resolves the key-value and ranking
 * services, removing this component if either is missing, then hides Content and fires two
 * requests. One fetches the STATISTICS group values and turns them into a ResultStats for
 * ResultsStatsViewController; the other fetches the world rank for WorldRankViewController. Each
 * callback calls CloseLoadingPopup, which counts completions and, once both have arrived in either
 * order, reveals Content and kills the shared loading popup.
 */
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Ranking;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using UnityEngine;
using IUserAuthorization = Evolution.Webservice.Interfaces.IUserAuthorization;

namespace Evolution.UI.ViewControllers.Ranking
{
    public class PlayerStatsViewController : MonoBehaviour
    {
        private const string GroupIdentifier = "STATISTICS";

        public ResultsStatsViewController ResultsStatsViewController;
        public RankViewController WorldRankViewController;
        public GameObject Content;
        private Dictionary<string, string> _rawData = new Dictionary<string, string>();
        private IKeyValueService _keyValueService;
        private IRankingService _rankingService;
        private ILocalization _localization;
        private ResultStats _resultStats;
        /// <summary>
        /// Number of finished requests; only the second completion reveals the content.
        /// </summary>
        private int _loaded;
        private IPopup _loadingPopup;

        private void Awake()
        {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

            _keyValueService = ServiceLocator<WebserviceLocator>.Instance.GetService<IKeyValueService>();
            if (_keyValueService == null)
            {
                EVODebug.GaltaRio.Logger.Info("Unable to get KeyValueService. Was it initialized correctly?");
                // Destroy(this) removes only this component, and the return stops the rest of
                // Awake from running with a missing service.
                Destroy(this);
                return;
            }

            _rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
            if (_rankingService == null)
            {
                EVODebug.GaltaRio.Logger.Info("Unable to get RankingService. Was it initialized correctly?");
                Destroy(this);
                return;
            }

            // Kept hidden until both responses are in, so partly filled stats are never shown.
            Content.SetActive(false);
            GetRawData();
        }

        private void GetRawData()
        {
            // The popup must exist before either request can complete, since CloseLoadingPopup
            // kills it.
            _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.Normal, _loadingPopup);

            _keyValueService.GetGroupValues(
                GroupIdentifier,
                OnUserStatsReceived);

            _rankingService.GetWorldRank(rankResponse =>
            {
                WorldRankViewController.Model = rankResponse;
                CloseLoadingPopup();
            });

            var userAuth = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
        }

        private void OnUserStatsReceived(Dictionary<string, string> pairs)
        {
            _rawData = pairs;
            ResultsStatsViewController.Model = GetResultStats();
            CloseLoadingPopup();
        }

        private void CloseLoadingPopup()
        {
            _loaded++;

            // Compared with == 2, so any call after the second leaves the popup and content alone.
            if (_loaded == 2)
            {
                Content.SetActive(true);
                _loadingPopup.Kill();
            }
        }

        private ResultStats GetResultStats()
        {
            var won = "0";
            var lost = "0";
            var drawn = "0";
            var total = "0";
            var perfect = "0";

            // A null response leaves every value at "0".
            if (_rawData != null)
            {
                var wonPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Won");
                var lostPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Lost");
                var drawnPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Drawn");
                var totalPair = _rawData.Find(keyValuePair => keyValuePair.Key == "TotalMatches");
                var perfectPair = _rawData.Find(keyValuePair => keyValuePair.Key == "PerfectMatches");

                // A default pair (null key and value) means the key was not found and yields "0".
                // For example, data holding only Won "5" gives won "5" and every other value "0".
                won = wonPair.Equals(default(KeyValuePair<string, string>)) ? "0" : wonPair.Value;
                lost = lostPair.Equals(default(KeyValuePair<string, string>)) ? "0" : lostPair.Value;
                drawn = drawnPair.Equals(default(KeyValuePair<string, string>)) ? "0" : drawnPair.Value;
                total = totalPair.Equals(default(KeyValuePair<string, string>)) ? "0" : totalPair.Value;
                perfect = perfectPair.Equals(default(KeyValuePair<string, string>)) ? "0" : perfectPair.Value;
            }

            // The constructor takes total, won, lost, drawn, perfect, an order that differs from
            // the order the locals are declared in.
            return new ResultStats(total, won, lost, drawn, perfect);
        }
    }
}
