using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.UI.ViewControllers;
using Evolution.UI.ViewControllers.Ranking;
using Evolution.Webservice.Enums;
using Newtonsoft.Json.Linq;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnitySlippyMap.Layers;
using UnitySlippyMap.Map;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class StatisticsJobTests : GameTest
    {
        /// <summary>The game's player, logged in a second time through the raw protocol to play matches quickly.</summary>
        private Player Me()
        {
            var p = new Player { Url = Server.Url, Email = "player@example.com" };
            p.Call("login", new { PlayerId = p.Email, Password = "secret1", AuthMethod = 0, ClientVersion = "1.0" });
            return p;
        }

        /// <summary>a challenges b, b accepts; then turns (7 play all six rounds), each player answering all right or all wrong.</summary>
        private static int Match(Player a, Player b, bool aRight, bool bRight, int turns = 7)
        {
            var id = (int)a.Challenge(b.UserId)["data"]["Id"];
            b.Reply(id, true);
            for (var t = 0; t < turns; t++)
            {
                var (p, o, right) = t % 2 == 0 ? (b, a, bRight) : (a, b, aRight);
                var v = p.Call("getsessionupdate", new { SessionId = id })["data"];
                var rounds = (JArray)v["BeerQuizRounds"];
                var cr = (int)v["CurrentRound"];
                var posted = new JArray();
                JObject Play(int i, string cat, JToken qs) => new JObject { ["Index"] = i, ["Category"] = cat, ["Questions"] = qs, ["UserHasPlayed"] = true,
                    ["UsersAnswers"] = new JObject(qs.Select(q => new JProperty(q["Id"].ToString(), right ? q["AnswerMask"] : ""))) };
                if (rounds.Count > cr && !(bool)rounds[cr]["UserHasPlayed"]) posted.Add(Play(cr, (string)rounds[cr]["Category"], rounds[cr]["Questions"]));
                if (v["PotentialCategories"] is JArray c && c.Count > 0) posted.Add(Play(rounds.Count, (string)c[0]["Name"], v["PotentialQuestions"][(string)c[0]["Name"]]));
                p.UpdateSession(new { Id = id, CurrentRound = posted.Last["Index"], NextPlayersTurn = o.UserId, Status = "Draw", Rounds = posted });
            }
            return id;
        }

        /// <summary>Sets the unset public fields of go's components as the scene's references would: to the component of that type on go;
        /// arrays and lists empty, as Unity's serializer leaves them.</summary>
        private static GameObject Wire(GameObject go)
        {
            foreach (var c in go.GetComponents<Component>())
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
                f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0)
                    : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType) ? Activator.CreateInstance(f.FieldType)
                    : typeof(Component).IsAssignableFrom(f.FieldType) ? go.GetComponent(f.FieldType) : null);
            return go;
        }

        private static GameObject P(params Type[] types) => Wire(FirstScene.Prefab(types[0].Name, types));

        /// <summary>A scene object, inactive until its fields are set (activate to wake it).</summary>
        private static T Obj<T>(params Type[] more) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            foreach (var t in new[] { typeof(T) }.Concat(more)) go.AddComponent(t);
            return Wire(go).GetComponent<T>();
        }

        private static T Child<T>(GameObject parent, params Type[] more) where T : Component
        {
            var c = Obj<T>(more);
            c.transform.SetParent(parent.transform, false);
            c.gameObject.SetActive(true);
            return c;
        }

        private static ResultsStatsViewController Results(GameObject parent)
        {
            var r = Child<ResultsStatsViewController>(parent, typeof(UIPieChartController));
            r.ResultLinePrefab = P(typeof(ResultLineView));
            return r;
        }

        private static string[] Texts<T>(Component root, Func<T, object> text) => root.GetComponentsInChildren<T>().Select(x => text(x).ToString()).ToArray();

        /// <summary>Gives c (a populator) a prefab carrying the types; returns the prefab's first component.</summary>
        private static Component Fab(Component c, params Type[] types)
        {
            var prefab = P(types);
            c.GetType().GetField("Prefab").SetValue(c, prefab);
            return prefab.GetComponent(types[0]);
        }

        [Fact]
        public void StatisticsAndRankingsShowThePlayedMatches()
        {
            RegisterAndLogIn();
            var me = Me();
            var rival = Opponent("Rival", "90402");
            Opponent("Carl", "10115");
            Match(me, rival, true, false);
            Match(rival, me, false, true);
            Match(me, rival, true, true);
            var lost = Match(me, rival, true, true, 0);
            me.Call("forfeitmatch", new { SessionId = lost });

            var stats = Obj<PlayerStatsViewController>(typeof(RankViewController));
            stats.Content = new GameObject("Content");
            stats.ResultsStatsViewController = Results(stats.gameObject);
            stats.CategoryStatsViewController = Child<CategoryStatsViewController>(stats.gameObject);
            stats.CategoryStatsViewController.CellPrefab = P(typeof(CategoryStatsCellView));
            (stats.StateRankViewController, stats.DistrictRankViewController) = (Child<RankViewController>(stats.gameObject), Child<RankViewController>(stats.gameObject));
            stats.gameObject.SetActive(true);
            Assert.True(RunUntil(() => stats.Content.activeSelf));
            var r = stats.ResultsStatsViewController;
            Assert.Equal(new[] { "Finished games: 4", $"Won: 2 ({0.5f:P0})", $"Lost: 1 ({0.25f:P0})", $"Draw: 1 ({0.25f:P0})", "Perfect games: 3" },
                new[] { r.TotalMatches, r.TotalWon, r.TotalLost, r.TotalDrawn, r.TotalPerfectMatches });
            Assert.Equal((1, 3, "Bayern", "München"), (stats.WorldRankViewController.MyRank, stats.WorldRankViewController.MaxRank, stats.StateRankViewController.Location, stats.DistrictRankViewController.Location));
            var percents = Texts<CategoryStatsCellView>(stats.CategoryStatsViewController, c => c.Percent);
            Assert.Equal(($"{1f:P0}", $"{0f:P0}"), (percents[0], percents[^1]));

            var row = P(typeof(UserRankElementViewController), typeof(Image));
            var tabs = new GameObject("Ranking").AddComponent<RankingScreenViewController>();
            var lists = Enumerable.Range(0, 3).Select(i => Obj<RankingListPopulator>()).ToArray();
            (tabs.WorldRankingContent, tabs.StateRankingContent, tabs.CityRankingContent) = (lists[0].gameObject, lists[1].gameObject, lists[2].gameObject);
            for (var i = 0; i < 3; i++) (lists[i].RankType, lists[i].RankingListElement) = ((RankingType)i, row);
            var shown = new List<string>();
            for (var i = 0; i < 3; i++)
            {
                tabs.OnTabChanged(i);
                Assert.True(RunUntil(() => lists[i].transform.childCount > 0));
                shown.Add(string.Join(",", Texts<UserRankElementViewController>(lists[i], u => u.Name + u.Rank)));
            }
            Assert.Equal(new[] { "Player1,Carl2,Rival3", "Player1,Rival2", "Player1" }, shown);
            Assert.Equal(new[] { false, false, true }, lists.Select(l => l.gameObject.activeSelf));

            var friend = P(typeof(FriendStatsViewController), typeof(UIPieChartController), typeof(InstantiatePrefab)).GetComponent<FriendStatsViewController>();
            friend.AvatarView.Prefab = P(typeof(CharacterViewController));
            (friend.LegendPrefab, friend.PieChartLegend) = (P(typeof(ResultLineView)), new GameObject("Legend").transform);
            friend.PieChartLegend.SetParent(friend.transform, false);
            var friends = Obj<FriendStatsPopulator>();
            (friends.FriendStatsElement, friends.Content) = (friend.gameObject, friends.transform);
            friends.gameObject.SetActive(true);
            Assert.True(RunUntil(() => friends.transform.childCount > 0));
            var pvp = Assert.Single(friends.GetComponentsInChildren<FriendStatsViewController>());
            Assert.Equal(new[] { "Rival", $"Won: 2 ({0.5f:P1})", $"Lost: 1 ({0.25f:P1})", $"Draw: 1 ({0.25f:P1})" }, new[] { pvp.Name }.Concat(Texts<ResultLineView>(pvp, l => l.Text)));

            var sessions = Service<IBeerQuizSessionManager>();
            var synced = false;
            sessions.Synchronize(ok => synced = true);
            Assert.True(RunUntil(() => synced));
            Service<IGameManager<BeerQuizSession>>().GameSession = sessions.GetGameSession(lost);
            var popup = P(typeof(OpponentStatsViewController));
            popup.GetComponent<OpponentStatsViewController>().ResultsStatsView = Results(popup);
            var button = Child<ShowOpponentStatisticsButton>(new GameObject("Match"));
            button.Prefab = popup;
            button.OnClick();
            Assert.True(RunUntil(() => PopupManager.Instance.Current is OpponentStatsViewController o && o.ResultsStatsView.Model != null));
            var opponent = (OpponentStatsViewController)PopupManager.Instance.Current;
            Assert.Equal(("Rival", true, $"Won: 1 ({0.25f:P0})", "Perfect games: 1"), (opponent.Username, opponent.gameObject.activeSelf, opponent.ResultsStatsView.TotalWon, opponent.ResultsStatsView.TotalPerfectMatches));
        }
        [Fact]
        public void RegionMapIsLockedUntilBoughtThenShowsTheDownloadedMapWithItsStatistics()
        {
            RegisterAndLogIn();
            Match(Me(), Opponent("Rival", "90402"), true, false);
            var item = new ShopItem { Id = "RegionBayern", TitleKey = "IAPRegionBayernTitle" };
            SelectRegionStatsBehaviour Region()
            {
                var check = Obj<PreliminaryInAppCheck>(typeof(SelectRegionStatsBehaviour));
                var region = check.GetComponent<SelectRegionStatsBehaviour>();
                (check.RequiredPacks, region.Item, region.TitleKey, region.Location, region.Preset) = (new[] { item }, item, "Bayern", "Bayern", SlippyMapPreset.Bayern);
                check.CheckPassed.AddListener(region.OnClick);
                check.gameObject.SetActive(true);
                check.OnClick();
                return region;
            }
            var map = P(typeof(MapStatisticsContentLoader), typeof(RegionalMapStatsViewModel), typeof(RegionalStatsPopulator), typeof(RegionalStatsLegendViewController), typeof(CanvasGroup),
                typeof(SlippyMapMarkersController), typeof(BestPlayersMapPopulator), typeof(BestPlayersLegendPopulator), typeof(BestCategoryPopulator), typeof(CategoryLegendPopulator),
                typeof(BestCitiesMapPopulator), typeof(BestCitiesLegendPopulator));
            var loader = map.GetComponent<MapStatisticsContentLoader>();
            loader.UiContainer = map.GetComponent<SlippyMapMarkersController>().ContentContainer = loader.Legend.ContentContainer = new GameObject("Ui");
            loader.UiContainer.transform.SetParent(map.transform, false);
            loader.MapLoader = P(typeof(SlippyTileMapViewController));
            var download = loader.MapLoader.GetComponent<SlippyTileMapViewController>().DownloadPopup = P(typeof(DownloadInProgressViewController), typeof(InstantiatePrefab));
            download.GetComponent<InstantiatePrefab>().Prefab = FirstScene.Prefab("Icon");
            Fab(map.GetComponent<BestPlayersMapPopulator>(), typeof(StatsPositionIconView));
            Fab(Fab(map.GetComponent<BestPlayersLegendPopulator>(), typeof(BestPlayersLegendViewController)), typeof(BestPlayerStatsEntryView));
            Fab(map.GetComponent<BestCategoryPopulator>(), typeof(BestCategoryPieChartView), typeof(UIPieChartController));
            var entry = (BestCategoryLegendEntry)Fab(Fab(map.GetComponent<CategoryLegendPopulator>(), typeof(BestCategoriesLegendView), typeof(ToggleGroup)), typeof(BestCategoryLegendEntry), typeof(Toggle));
            entry.Toggle.onValueChanged.AddListener(entry.OnValueChanged);
            Fab(map.GetComponent<BestCitiesMapPopulator>(), typeof(TotalMatchesPieChartController), typeof(UIPieChartController));
            Fab(Fab(map.GetComponent<BestCitiesLegendPopulator>(), typeof(TopCitiesLegendViewController)), typeof(BestCityLegendEntryView));
            Screens[UIScreen.SlippyMap].prefab = map;

            Assert.True(Region().IsLocked);
            var shop = (ModularPopup)PopupManager.Instance.Current;
            Assert.Equal(("Pack required", UIScreen.Login), (shop.Title, CurrentScreen));
            shop.OnNo();

            var open = Obj<OpenSlippyMap>();
            (open.Prefab, open.Config) = (loader.MapLoader, SlippyMapConfig.Bayern);
            open.gameObject.SetActive(true);
            open.OnClick();
            Assert.Equal("Downloading the map...", ((DownloadInProgressViewController)PopupManager.Instance.Current).Model);
            var file = Path.Combine(DataPath, "Maps", "Germany.mbtiles");
            Assert.True(RunUntil(() => MapBehaviour.Instance.Layers.Count == 1 && PopupManager.Instance.Current == null));
            Assert.Equal((true, file, UIScreen.SlippyMap), (File.Exists(file), ((MBTilesLayerBehaviour)MapBehaviour.Instance.Layers[0]).Filepath, CurrentScreen));

            Service<IPlayerPrefs>().Set("IAP", item.Id, "1");
            Assert.False(Region().IsLocked);
            var legend = Object.FindObjectOfType<RegionalStatsLegendViewController>();
            Assert.True(RunUntil(() => legend.Title == "Best players"));
            string[] Markers<T>(Func<T, object> text) => MapBehaviour.Instance.Markers.Select(m => text(m.GetComponent<T>()).ToString()).ToArray();
            Assert.Equal(new[] { "1 Player", "2 Rival" }, Markers<StatsPositionIconView>(v => v.Position + " " + v.Name));
            Assert.Equal(new[] { "1 Player", "2 Rival" }, Texts<BestPlayerStatsEntryView>(legend, e => e.Position + " " + e.Name));
            legend.GetComponent<RegionalMapStatsViewModel>().Next();
            Assert.Equal("Categories", legend.Title);
            Assert.Equal(new[] { $"München {1f:P0}", $"Nürnberg {0f:P0}" }, Markers<BestCategoryPieChartView>(v => v.Location + " " + v.CenterText));
            legend.GetComponent<RegionalMapStatsViewModel>().Next();
            legend.GetComponent<RegionalMapStatsViewModel>().Next();
            Assert.Equal("Best cities", legend.Title);
            Assert.Equal(new[] { "München 1", "Nürnberg 1" }, Markers<TotalMatchesPieChartController>(c => c.City + " " + c.CenterText));
            Assert.Equal(new[] { "1 München", "2 Nürnberg" }, Texts<BestCityLegendEntryView>(legend, e => e.Position + " " + e.City));

            var lists = Obj<RegionalStatsViewController>();
            lists.CategoryStatsViewController = Child<CategoryStatsViewController>(lists.gameObject);
            lists.CategoryStatsViewController.CellPrefab = P(typeof(CategoryStatsCellView));
            var top = Enumerable.Range(0, 5).Select(i => Child<TopCitiesPopulator>(lists.gameObject)).ToArray();
            foreach (var t in top) Fab(t, typeof(TopCityEntryView));
            (lists.TopCitiesPopulator, lists.MostWonPopulator, lists.MostLostPopulator, lists.MostDrawnPopulator, lists.MostGamesPopulator) = (top[0], top[1], top[2], top[3], top[4]);
            Fab(lists.TopPlayersPopulator = Child<TopPlayersPopulator>(lists.gameObject), typeof(TopPlayerEntryView));
            lists.gameObject.SetActive(true);
            lists.Init(new IAPIdentifier { Id = item.Id });
            Assert.True(RunUntil(() => lists.TopPlayersPopulator.Model != null));
            Assert.Equal(new[] { "Bavaria", "1 Player München 1016", "2 Rival Nürnberg 984", "1 München 1", "2 Nürnberg 0", $"{0.5f:P0}" },
                new[] { lists.Title }.Concat(Texts<TopPlayerEntryView>(lists.TopPlayersPopulator, p => $"{p.Position} {p.Name} {p.City} {p.Elo}"))
                    .Concat(Texts<TopCityEntryView>(top[1], c => $"{c.Position} {c.Name} {c.Value}")).Append(lists.CategoryStatsViewController.GetComponentInChildren<CategoryStatsCellView>().Percent));
        }
    }
}
