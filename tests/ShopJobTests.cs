using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Types;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shop flows with in-game credits, store payments, gifts and promo codes, checked against
    /// local flags and the calls the stub server records.
    /// </summary>
    public class ShopJobTests : GameTest
    {
        static T Shown<T>() where T : class => PopupManager.Instance.Current as T;
        static int Me => Web<IUserAuthorization>().User.UserId;
        /// <summary>
        /// A call counts only when the method name is followed by a space, so longer names with the
        /// same start are not counted.
        /// </summary>
        int Calls(string method, string part = "") => Server.Calls.Count(c => c.StartsWith(method + " ") && c.Contains(part));

        /// <summary>A shop item as the scene's assets hold it: ids and keys as in Languages/en.txt.</summary>
        static ShopItem Item(string id, int price) => new ShopItem { Id = id, TitleKey = "IAP" + id + "Title", DescriptionKey = "IAP" + id + "Desc", Price = price };

        /// <summary>A product tile with its buy popup (buy for me, or a friend from the list) and the short-of-credits popup.</summary>
        static GameObject ProductPrefab(params Type[] extra)
        {
            var buy = FirstScene.Prefab("BuyPopup", typeof(BuyProductViewController), typeof(Button), typeof(TweenCanvasGroup), typeof(BuyForFriendViewController), typeof(InstantiatePrefab));
            var popup = buy.GetComponent<BuyProductViewController>();
            popup.BuyForMeButton = buy.GetComponent<Button>();
            popup.Tweener = buy.GetComponent<TweenCanvasGroup>();
            popup.Tweener.TweenAnimation = AnimationCurve.EaseInOut(0, 0, 1, 1);
            popup.FriendView = buy.GetComponent<BuyForFriendViewController>();
            popup.FriendView.FriendsList = new GameObject("Friends", typeof(RectTransform)).transform;
            popup.FriendView.FriendsList.SetParent(buy.transform, false);
            var indicator = FirstScene.Prefab("Indicator", typeof(ActivityIndicatorViewController));
            // The indicator's image is its own transform.
            indicator.GetComponent<ActivityIndicatorViewController>().Image = indicator.transform;
            popup.FriendView.ActivityIndicator = buy.GetComponent<InstantiatePrefab>();
            popup.FriendView.ActivityIndicator.Prefab = indicator;
            var row = FirstScene.Prefab("FriendRow", typeof(FriendListButton), typeof(Text), typeof(InstantiatePrefab));
            row.GetComponent<InstantiatePrefab>().Prefab = FirstScene.Prefab("Avatar", typeof(CharacterViewController));
            row.GetComponent<FriendListButton>().NameLabel = row.GetComponent<Text>();
            row.GetComponent<FriendListButton>().PrefabInstantiator = row.GetComponent<InstantiatePrefab>();
            popup.FriendView.FriendsItemPrefab = row;

            var tile = FirstScene.Prefab("Product", new[] { typeof(ProductViewController) }.Concat(extra).ToArray());
            var view = tile.GetComponent<ProductViewController>();
            view.PopupPrefab = buy;
            view.Config = new ShopItemViewConfig { Bought = new Color(0, 1, 0), NotBought = Color.white };
            view.InsufficientCreditsPopup = FirstScene.Prefab("ShortPopup", typeof(InsufficientCreditsPopupViewController));
            return tile;
        }

        [Fact]
        public void ShopWithCreditsBuysForMeAndAsAGiftAndShowsTheShortfall()
        {
            RegisterAndLogIn();
            var friend = Opponent("Buddy");
            var added = false;
            Web<ISocialService>().AddFriend(new User { UserId = friend.UserId }, () => added = true);
            Assert.True(RunUntil(() => added));
            // Credits: 120 - 50 = 70 after the first pack, 70 - 50 = 20 after the gift.
            Service<IPlayerPrefs>().Set("PLAYERPREFS", "InGameMoney", "120");
            var credits = Make<QuizCreditsViewController>();
            ShopItem bavaria = Item("RegionBayern", 50), berlin = Item("RegionBerlin", 50);
            var shop = Make<ProductPopulator>(p =>
            {
                p.Factory = Make<ProductViewFactory>(f => f.Standard = ProductPrefab());
                p.ContentHolder = p.transform;
                p.ShopItems = new List<ShopItem> { bavaria, berlin };
            });
            var views = shop.GetComponentsInChildren<ProductViewController>();
            Assert.Equal(new[] { bavaria, berlin }, views.Select(v => v.Item));
            Assert.Equal("120 credits", credits.CreditsString);

            views[0].OnClick();
            Assert.Equal("Buy (Bavaria pack)", Shown<BuyProductViewController>().Title);
            Shown<BuyProductViewController>().OnUserAction(true);
            // The bought pack is saved to the server exactly once.
            Assert.True(RunUntil(() => Calls("SetKeyValue", "RegionBayern") == 1));
            Assert.Equal(("1", "70 credits", true), (PlayerPrefs.GetString("RegionBayern"), credits.CreditsString, views[0].HasBeenPurchased));
            Assert.Equal(1, Calls("BuyRegionalPack", "{\"Region\":16,\"UserId\":" + Me + "}"));

            views[1].OnClick();
            var buy = Shown<BuyProductViewController>();
            buy.OnUserAction(false);
            // Buddy is the only friend, so the list holds one row.
            Assert.True(RunUntil(() => buy.FriendView.FriendsList.childCount == 1));
            buy.FriendView.FriendsList.GetChild(0).GetComponent<FriendListButton>().OnClick();
            Assert.True(RunUntil(() => credits.CreditsString == "20 credits"));
            Assert.Equal(1, Calls("BuyGiftForFriend", "\"RecipientId\":" + friend.UserId));
            // The gift is stored in the friend's IAP group, not unlocked locally.
            Assert.Equal("1", (string)friend.Call("getallkeyvalues", new { Group = "IAP" })["data"]["Pairs"]["RegionBerlin"]);
            Assert.Equal("0", PlayerPrefs.GetString("RegionBerlin", "0"));
            // The given pack counts as the friend's region on the server: their new matches offer it.
            var rival = Opponent("Rival");
            bool Offered(int match)
            {
                // Offers may change between matches, so up to 60 new matches are tried, each
                // forfeited straight away.
                var id = (int)friend.Challenge(rival.UserId)["data"]["Id"];
                var offer = friend.Call("getsessionupdate", new { SessionId = id })["data"]["PotentialCategories"];
                friend.Call("forfeitmatch", new { SessionId = id });
                return offer.Any(c => (string)c["Name"] == "Berlin");
            }
            Assert.True(Enumerable.Range(0, 60).Any(Offered), "Berlin never offered to the friend");

            views[1].OnClick();
            Shown<BuyProductViewController>().OnUserAction(true);
            var shortfall = Shown<InsufficientCreditsPopupViewController>();
            // 50 are needed with 20 held, so 30 are missing.
            Assert.Equal(("50", "30"), (shortfall.RequiredCredits, shortfall.MissingCredits));
            Assert.Equal("20 credits", credits.CreditsString);
        }

        [Fact]
        public void RealMoneyPurchasesAreDeclinedUnlessTheStorePays()
        {
            // The identifier table skips an item lacking the version's SKU and reads a config with no Version.
            var config = new System.Xml.XmlDocument();
            config.LoadXml("<Config><IAPIdentifier name=\"Pack\"><Store>sku</Store></IAPIdentifier><IAPIdentifier name=\"Bare\"/></Config>");
            Assert.Equal("Pack=sku", string.Join(",", IAPIdentifierDataMapper.GetIdentifiers("Store", config).Select(i => i.Id + "=" + i.Sku)));
            // Reads the version through a private method; the method name must match.
            var version = typeof(IAPIdentifierDataMapper).GetMethod("GetVersionFromConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { config });
            Assert.Empty(IAPIdentifierDataMapper.GetIdentifiers((string)version, config));
            RegisterAndLogIn();
            var credits = Make<QuizCreditsViewController>();
            var shop = Make<ShopPopulator>(s =>
            {
                s.ShopPrefab = FirstScene.Prefab("Pack", typeof(IAPViewController));
                s.StandardItems = new[] { BillingIdentifier.SmallMoneyPack };
                s.ContentContainer = s.transform;
            });
            var pack = shop.GetComponentInChildren<IAPViewController>();
            var ad = Screens[UIScreen.Interstitial].prefab.AddComponent<InterstitialViewController>();
            // A chance of 1 always shows the premium ad.
            ad.ShowPremiumAdChance = 1;
            ad.PremiumAdPrefab = ProductPrefab(typeof(PremiumAdViewController));
            ad.PremiumAdPrefab.GetComponent<ProductViewController>().Item = Item("Premium", 100);
            ScreenManager.Instance.ChangeScreen(UIScreen.Interstitial);
            EngineLoop.Frame();
            var premium = Screens[UIScreen.Interstitial].GetComponentInChildren<ProductViewController>();
            // Confirms the purchase and waits until no popup is left.
            void BuyPack() { pack.Buy(); Shown<ModularPopup>().OnOk(); Assert.True(RunUntil(() => Shown<IPopup>() == null)); }
            void BuyPremium() { premium.OnClick(); Shown<BuyProductViewController>().OnUserAction(true); }

            BuyPack();
            BuyPremium();
            Shown<InsufficientCreditsPopupViewController>().Kill();
            // Without store payment no credits arrive, nothing is sent, and premium is not
            // granted.
            Assert.Equal(("0 credits", 0, false), (credits.CreditsString, Calls("addkeyvalue") + Calls("UpgradeAccount"), Web<IUserAuthorization>().User.HasPremiumAccount));

            UnityPurchasing.Pays = true;
            BuyPack();
            // The small pack adds 100 credits.
            Assert.True(RunUntil(() => credits.CreditsString == "100 credits"));
            BuyPremium();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.InGame));
            // Premium costs the 100 credits, upgrades the account and moves on to the game.
            Assert.Equal(("0 credits", true), (credits.CreditsString, Web<IUserAuthorization>().User.HasPremiumAccount));
        }

        [Fact]
        public void GiftReceivedShowsOncePerGiftAndUnlocksTheItem()
        {
            RegisterAndLogIn();
            var friend = Opponent("Buddy");
            friend.Call("BuyGiftForFriend", new { BuyerId = friend.UserId, RecipientId = Me, ProductId = "RegionBayern" });
            var check = Make<CheckForNewGiftsCommand>();
            // Counts earlier fetches, so only the ones made here are compared.
            int fetched = Calls("getallkeyvalues", "IAP");
            check.Execute();
            Assert.True(RunUntil(() => Calls("getallkeyvalues", "IAP") == fetched + 1));
            var popup = Shown<ModularPopup>();
            Assert.Equal(("Gift received", "Buddy gave you Bavaria pack!"), (popup.Title, popup.Description.Split('\n')[0].Trim()));
            Assert.True(RunUntil(() => PlayerPrefs.GetString("RegionBayern") == "1"));

            check.Execute();
            Assert.True(RunUntil(() => Calls("getallkeyvalues", "IAP") == fetched + 2));
            // Checking again while the popup is open adds no second popup.
            Assert.Single(PopupManager.Instance.GetComponentsInChildren<ModularPopup>(true));
            popup.OnOk();
            // Confirming stores the gift as seen, so the next check shows nothing.
            Assert.True(RunUntil(() => Calls("SetKeyValue", "Gifts") == 1));
            check.Execute();
            Assert.False(RunUntil(() => Shown<IPopup>() != null, 1));
        }

        [Fact]
        public void PromoCodeUnlocksItsItemsOnceAndRefusesUnknownCodes()
        {
            RegisterAndLogIn();
            ShopItem bavaria = Item("RegionBayern", 50), berlin = Item("RegionBerlin", 50);
            var received = FirstScene.Prefab("Received", typeof(ProductsReceivedPopupViewController)).GetComponent<ProductsReceivedPopupViewController>();
            received.Prefab = ProductPrefab();
            received.Grid = received.transform;
            void Redeem(string code)
            {
                // A new redeem popup each time, as a player would open it.
                var popup = Make<RedeemPromoCodeViewController>(r => { r.AllItems = new[] { bavaria, berlin, Item("Premium", 100) }; r.GiftsReceivedPopup = received.gameObject; });
                popup.OnPromoCodeChanged(code);
                popup.Redeem();
            }

            Redeem("REGIONS");
            Assert.True(RunUntil(() => Shown<ProductsReceivedPopupViewController>() != null));
            var shown = Shown<ProductsReceivedPopupViewController>().GetComponentsInChildren<ProductViewController>();
            // The code unlocks only the two regions, not Premium.
            Assert.Equal(new[] { bavaria, berlin }, shown.Select(v => v.Item));
            Assert.True(shown.All(v => v.HasBeenPurchased) && PlayerPrefs.GetString("RegionBerlin") == "1");
            Shown<IPopup>().Kill();

            // Codes are matched regardless of case, so "regions" counts as already used.
            foreach (var (code, text) in new[] { ("regions", "This promo code has already been used."), ("NOPE", "This promo code is invalid.") })
            {
                Redeem(code);
                Assert.True(RunUntil(() => Shown<ModularPopup>()?.Description == text), text);
                Shown<ModularPopup>().OnOk();
            }
        }
    }
}
