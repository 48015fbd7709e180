/*
 * Maps numeric quiz category ids to string keys and back, and turns an id into display text by
 * passing its key to the localization service. The table is static state: the static constructor
 * fills it with built-in entries before first use, and Init can later replace it wholesale with
 * whatever a category provider returns. GetLocalizedName goes through GetKey, so an unknown id
 * throws there before localization is touched.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using QuizCore.Game;
using UnityEngine;

namespace QuizCore
{
    public class CategoryIdToString
    {
        /// <summary>
        /// Shared id-to-key table; ids 9 and 10 are absent from the built-in entries.
        /// </summary>
        private static Dictionary<int, string> _categories;
        private static ILocalization _localization;

        /// <summary>
        /// After this call only the provider's ids resolve; built-in entries the provider lacks are
        /// gone.
        /// </summary>
        public static void Init(Interfaces.ICategoryProvider provider)
        {
            _categories = provider.Get();
        }

        public static Dictionary<int, string> Categories
        {
            get
            {
                return _categories;
            }
        }

        public static string GetLocalizedName(int id)
        {
            // Resolved from GameServices on the first call and cached for every later one.
            if (_localization == null)
                _localization = GameServices.Instance.GetService<ILocalization>();
            return _localization.GetText(GetKey(id));
        }

        public static string GetKey(int id)
        {
            if (_categories.ContainsKey(id))
                return _categories[id];
            else
                throw new KeyNotFoundException("The category id " + id + " could not be found! Check CategoryIdToString...");
        }

        public static int GetIdFromString(string categoryKey)
        {
            // An unknown key gives -1 instead of throwing, unlike GetKey.
            if (!_categories.ContainsValue(categoryKey))
                return -1;

            return _categories.Find(keyvaluepair => keyvaluepair.Value == categoryKey).Key;
        }

        static CategoryIdToString()
        {
            _categories = new Dictionary<int, string>
            {
                {1, "Geschichte" },
                {2, "Oktoberfest" },
                {3, "Statistik" },
                {4, "Gesundheit" },
                {5, "Kurioses" },
                {6, "Brauwesen" },
                {7, "Kultur" },
                {8, "Allgemeines" },
                {11, "Biersorten" },
                {12, "Biermarken" },
                {13, "International" },
                {14, "Deutschland" },
                {15, "Brauereien" },
                {16, "Bayern" },
                {17, "BadenWuerttemberg" },
                {18, "Niedersachsen" },
                {19, "Bremen" },
                {20, "Sachsen" },
                {21, "Berlin" },
                {22, "USA" },
                {23, "Canada" },
                {24, "England" },
                {25, "Wales" },
                {26, "Scotland" },
                {27, "Ireland" },
                {28, "Australia" },
                {29, "NewZealand" },
                {30, "TelriRio"}
            };
        }
    }
}
