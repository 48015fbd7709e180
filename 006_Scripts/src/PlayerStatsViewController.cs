/*
 * Loads the player's statistics screen from four asynchronous web requests: one grouped key-value
 * fetch for match and category stats, and one world, state and district rank lookup each. Awake
 * resolves the services, hides Content and starts every request at once behind a loading popup.
 * Each callback fills its own child view controller and then calls CloseLoadingPopup, which counts
 * completions in _loaded. Content is shown and the popup removed only when that count reaches
 * four, whatever order the responses arrive in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evolution;
using Evolution.Common;
using Evolution.Ranking;
using Evolution.UI.Popup;
using Evolution.UI.ViewControllers.Ranking;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using UnityEngine;

public class PlayerStatsViewController : MonoBehaviour 
{
    private const string GroupIdentifier = "STATISTICS";
    /// <summary>
    /// Holds the last STATISTICS group response; GetResultStats and GetCategoryStats both read it,
    /// so it must be assigned before either runs.
    /// </summary>
    private Dictionary<string, string> _rawData = new Dictionary<string, string>();
    public ResultsStatsViewController ResultsStatsViewController;
    public CategoryStatsViewController CategoryStatsViewController;

    public RankViewController WorldRankViewController;
    public RankViewController StateRankViewController;
    public RankViewController DistrictRankViewController;

    public GameObject Content;

    private IKeyValueService _keyValueService;
    private IRankingService _rankingService;
	private ILocalization _localization;

	private ResultStats _resultStats;
	/// <summary>
	/// Number of completed requests; CloseLoadingPopup compares it with four, one for the stats
	/// group and three for the ranks.
	/// </summary>
	private int _loaded;
    private IPopup _loadingPopup;

    private void Awake()
    {
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

        _keyValueService = ServiceLocator<WebserviceLocator>.Instance.GetService<IKeyValueService>();
        if (_keyValueService == null)
        {
            Evolution.EVODebug.GaltaRio.Logger.Info("Unable to get KeyValueService. Was it initialized correctly?");
            Destroy(this);
            return;
        }
        
        _rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
        if (_rankingService == null)
        {
            Evolution.EVODebug.GaltaRio.Logger.Info("Unable to get RankingService. Was it initialized correctly?");
            Destroy(this);
            return;
        }

        // Kept hidden until every request has answered, so no half-filled view shows behind the
        // loading popup.
        Content.SetActive(false);

        GetRawData();
    }

    private void GetRawData()
    {
        // The popup is stored in a field because whichever callback finishes last must kill it.
        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Immediate, _loadingPopup);

        _keyValueService.GetGroupValues(GroupIdentifier, OnUserStatsReceived);

        _rankingService.GetWorldRank(rankResponse =>
        {
            WorldRankViewController.Model = rankResponse;
            CloseLoadingPopup();
        });
		
		var userAuth = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
        _rankingService.GetStateRank(userAuth.Zipcode, rankResponse =>
        {
            // The zip code is checked again inside the callback; with none, the state panel is
            // hidden, but the model is still assigned below and the completion is still counted.
            if (string.IsNullOrEmpty(userAuth.Zipcode))
            {
                StateRankViewController.Show = false;
            }

            StateRankViewController.Model = rankResponse;
            CloseLoadingPopup();
        });
        
        _rankingService.GetDistrictRank(userAuth.Zipcode, rankResponse =>
        {
            if (string.IsNullOrEmpty(userAuth.Zipcode))
            {
                DistrictRankViewController.Show = false;
            }
            
            DistrictRankViewController.Model = rankResponse;
            CloseLoadingPopup();
        });
    }

    private void OnUserStatsReceived(Dictionary<string, string> pairs)
	{
        // Stored first because both stat builders read _rawData rather than taking the dictionary
        // as a parameter.
        _rawData = pairs;
		ResultsStatsViewController.Model = GetResultStats();
		CategoryStatsViewController.Model = GetCategoryStats();

        CloseLoadingPopup();
	}

    private void CloseLoadingPopup()
    {
        // Called once per callback; with four calls the count goes 1, 2, 3, 4 and only the fourth
        // activates Content and kills the popup.
        _loaded++;
        if (_loaded == 4)
        {
            Content.SetActive(true);
            
            _loadingPopup.Kill(null);
        }
    }

    private CategoryStats[] GetCategoryStats()
	{
		var stats = new List<CategoryStats>();

        if (_rawData != null) {

            // Picks keys that contain a digit followed by _MaxCorrect; the pattern has no anchor,
            // so the digit may sit anywhere in the key.
            var categories = _rawData.FindAll(pair => Regex.IsMatch(pair.Key, "\\d_MaxCorrect"));
            foreach (var category in categories) {

                // The id is the text before the first underscore, so a key "12_MaxCorrect" gives
                // the id "12".
                string categoryId = Regex.Split(category.Key, "_")[0];
                string maxAnswers = category.Value;

                // Looks up the matching total for that id, for "12" the pattern
                // "^12_TotalCorrect"; that value and the max value build one CategoryStats per
                // category.
                KeyValuePair<string, string> answers = _rawData.Find(pair => Regex.IsMatch(pair.Key, string.Format("^{0}_TotalCorrect", categoryId)));
                stats.Add(new CategoryStats(categoryId, answers.Value, maxAnswers));
            }
        }

		// With no data, or no matching keys, the result is an empty array rather than null.
		return stats.ToArray();
	}

    private ResultStats GetResultStats()
	{
        // Every counter starts as the string "0", so a null dictionary yields a ResultStats of all
        // zeros.
        var won = "0";
        var lost = "0";
        var drawn = "0";
        var total = "0";
        var perfect = "0";

        if (_rawData != null) {
			var wonPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Won");
			var lostPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Lost");
			var drawnPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Drawn");
			var totalPair = _rawData.Find(keyValuePair => keyValuePair.Key == "TotalMatches");
			var perfectPair = _rawData.Find(keyValuePair => keyValuePair.Key == "PerfectMatches");

            // A pair equal to default(KeyValuePair) is treated as a missing key and falls back to
            // "0".
            won = wonPair.Equals(default(KeyValuePair<string, string>)) ? "0" : wonPair.Value;
			lost = lostPair.Equals(default(KeyValuePair<string, string>)) ? "0" : lostPair.Value;
			drawn = drawnPair.Equals(default(KeyValuePair<string, string>)) ? "0" : drawnPair.Value;
			total = totalPair.Equals(default(KeyValuePair<string, string>)) ? "0" : totalPair.Value;
			perfect = perfectPair.Equals(default(KeyValuePair<string, string>)) ? "0" : perfectPair.Value;
		}
		
		return new ResultStats(total, won, lost, drawn, perfect);
	}
}
