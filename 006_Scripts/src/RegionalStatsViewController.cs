/*
 * Loads regional ranking statistics for one purchased region and feeds them into the category view
 * and the top lists. Init turns the purchase identifier into a localized title and pushes that
 * title into every title label. It then shows a loading popup and asks the ranking service for
 * stats on the region's identifiers. When the response arrives, OnRegionalStatsReceived closes the
 * popup and turns each dictionary in the response into a model array for its populator. Awake must
 * run before Init, because Init uses the localization and ranking services that Awake fetches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Ranking;
using Evolution.UI;
using Evolution.UI.Popup;
using Evolution.Webservice;
using QuizCore;
using UnityEngine;
using UnityEngine.UI;

public class RegionalStatsViewController : MonoBehaviour
    {
        /// <summary>
        /// Loading popup created by Init. It stays null until Init runs and is killed when the
        /// stats arrive.
        /// </summary>
        private IPopup _loading;
        private ILocalization _localization;
        private IRankingService _rankingService;

        public CategoryStatsViewController CategoryStatsViewController;

        public TopCitiesPopulator MostDrawnPopulator;
        public TopCitiesPopulator MostGamesPopulator;
        public TopCitiesPopulator MostLostPopulator;
        public TopCitiesPopulator MostWonPopulator;
        public TopCitiesPopulator TopCitiesPopulator;
        public TopPlayersPopulator TopPlayersPopulator;

        /// <summary>
        /// In Init, every label in this array receives the region title as its only parameter.
        /// </summary>
        public UILocalizeWithParams[] LocalizeTitle;

        /// <summary>
        /// Default value only; Init overwrites it with the localized category name.
        /// </summary>
        public String Title = "Baden-Württemberg";

        private void Awake()
        {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            _rankingService = ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>();
        }

        public void Init(IAPIdentifier iapIdentifier)
        {
            string title = GetTitleFromIapIdentifier(iapIdentifier.Id);

            Title = title;

            foreach (UILocalizeWithParams t in LocalizeTitle)
            {
                t.SetParameters(new[] {Title});
            }

            _loading = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
            PopupRequest.Send(PopupPriority.High, _loading);

            // All of the region's identifiers go out as one comma-joined string, so {"a","b"}
            // becomes "a,b". The second argument is the fixed value 10.
            string[] ids = BillingIdentifier.GetFederalStatenameToIdentifier(iapIdentifier);
            _rankingService.GetRegionalStats(string.Join(",", ids), 10, OnRegionalStatsReceived);
        }

        private void OnRegionalStatsReceived(GetRegionalStatsResponse stats)
        {
            // The popup is closed before any view model is assigned.
            if(_loading != null)
                _loading.Kill();
            
            CategoryStatsViewController.Model = ProcessCategoryStats(stats.CategoryStats);

            // TopDistricts, MostMatches, MostWon, MostDrawn and MostLost all go through one
            // conversion, so each list is ranked by the enumeration order of its dictionary.
            TopCitiesPopulator.Model = ProcessBestCityStats(stats.TopDistricts);
            TopPlayersPopulator.Model = ProcessTopPlayerStats(stats.TopPlayers);

            MostGamesPopulator.Model = ProcessBestCityStats(stats.MostMatches);
            MostWonPopulator.Model = ProcessBestCityStats(stats.MostWon);
            MostDrawnPopulator.Model = ProcessBestCityStats(stats.MostDrawn);
            MostLostPopulator.Model = ProcessBestCityStats(stats.MostLost);
        }

        /// <summary>
        /// Wraps the id in a temporary identifier, maps it to a category key and returns the
        /// localized text for that key.
        /// </summary>
        private string GetTitleFromIapIdentifier(string id)
        {
            string category = BillingIdentifier.GetCategoryFromIdentifier(new IAPIdentifier() { Id = id });
            return _localization.GetText(category);
        }

        /// <summary>
        /// Positions start at 1 and follow the dictionary's enumeration order, not Elo. Each
        /// dictionary key is stored as the player's City, and an empty dictionary yields an empty
        /// array.
        /// </summary>
        private TopPlayerModel[] ProcessTopPlayerStats(Dictionary<string, Evolution.Social.UserRankElement> topPlayers)
        {
            List<TopPlayerModel> returnList = new List<TopPlayerModel>();

            int position = 1;

            foreach (KeyValuePair<string, Evolution.Social.UserRankElement> user in topPlayers)
            {
                TopPlayerModel topPlayer = new TopPlayerModel()
                {
                    Name = user.Value.Name,
                    Position = position,
                    InventoryJson = user.Value.InventoryJson,
                    City = user.Key,
                    Elo = user.Value.Elo
                };

                returnList.Add(topPlayer);

                position++;
            }

            return returnList.ToArray();
        }

        /// <summary>
        /// Each category id is converted to its string key, and its total and maximum correct
        /// counts are kept. Order follows the dictionary, and an empty input gives an empty array.
        /// </summary>
        private CategoryStats[] ProcessCategoryStats(Dictionary<int, CategoryStatsReponse> categoryStats)
        {
            List<CategoryStats> returnList = new List<CategoryStats>();

            foreach (KeyValuePair<int, CategoryStatsReponse> category in categoryStats)
            {
                CategoryStats stats = new CategoryStats(CategoryIdToString.GetKey(category.Key), 
                    category.Value.TotalCorrect, 
                    category.Value.MaxCorrect);
                returnList.Add(stats);
            }
            
            return returnList.ToArray();
        }

        /// <summary>
        /// Numbers the entries 1, 2, 3 and so on in enumeration order. For example, {A:5, B:3}
        /// becomes (A,1,5) and (B,2,3).
        /// </summary>
        private TopCityModel[] ProcessBestCityStats(Dictionary<string, int> topDistricts)
        {
            List<TopCityModel> returnList = new List<TopCityModel>();

            int position = 1;

            foreach (KeyValuePair<string, int> city in topDistricts)
            {
                returnList.Add(new TopCityModel(city.Key, position, city.Value));
                position++;
            }

            return returnList.ToArray();
        }
    }
