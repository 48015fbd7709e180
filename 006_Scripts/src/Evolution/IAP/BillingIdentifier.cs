using System.Collections.Generic;
using System.Linq;
using Evolution.Interfaces;
using QuizCore;

namespace Evolution.IAP
{
    /// <summary>
    /// The game's products: the credit packs sold in the store (SKUs from Resources/config) and
    /// the regional packs, one per regional question category, whose Id is "Region" + category.
    /// An instance is the game's ICategoryMapper.
    /// </summary>
    public class BillingIdentifier : ICategoryMapper
    {
        private const string RegionPrefix = "Region";

        private static readonly string[] RegionalCategories =
        {
            "Bayern", "BadenWuerttemberg", "Niedersachsen", "Bremen", "Sachsen", "Berlin", "USA", "Canada",
            "England", "Wales", "Scotland", "Ireland", "Australia", "NewZealand"
        };

        public static readonly Dictionary<string, IAPIdentifier> CategoryToIdentifier =
            RegionalCategories.ToDictionary(c => c, c => new IAPIdentifier { Id = RegionPrefix + c });

        public static IAPIdentifier SmallMoneyPack { get { return FromConfig("SmallMoneyPack"); } }
        public static IAPIdentifier MediumMoneyPack { get { return FromConfig("MediumMoneyPack"); } }
        public static IAPIdentifier LargeMoneyPack { get { return FromConfig("LargeMoneyPack"); } }

        public static IEnumerable<IAPIdentifier> All { get { return IAPIdentifierDataMapper.Identifiers; } }

        /// <summary>
        /// The category of a regional pack, or null for any other product.
        /// </summary>
        public static string GetCategoryFromIdentifier(IAPIdentifier identifier)
        {
            var id = identifier.Id;
            if (id == null || !id.StartsWith(RegionPrefix))
                return null;
            var category = id.Substring(RegionPrefix.Length);
            return RegionalCategories.Contains(category) ? category : null;
        }

        /// <summary>
        /// The regions whose statistics a regional pack covers: its own category; none for other
        /// products.
        /// </summary>
        public static string[] GetFederalStatenameToIdentifier(IAPIdentifier identifier)
        {
            var category = GetCategoryFromIdentifier(identifier);
            return category == null ? new string[0] : new[] { category };
        }

        string ICategoryMapper.GetCategoryFromIdentifier(IAPIdentifier region)
        {
            return GetCategoryFromIdentifier(region);
        }

        int[] ICategoryMapper.GetCategoriesFromIdentifer(IAPIdentifier identifier)
        {
            return GetFederalStatenameToIdentifier(identifier).Select(CategoryIdToString.GetIdFromString).ToArray();
        }

        private static IAPIdentifier FromConfig(string id)
        {
            var identifier = new IAPIdentifier { Id = id };
            identifier.Sku = IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(identifier);
            return identifier;
        }
    }
}
