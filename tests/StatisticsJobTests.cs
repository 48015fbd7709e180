/*
 * Tests statistics, rankings and regional maps against a server. Matches are played quickly
 * through raw protocol calls between logged-in players. Views are then assembled by hand with
 * reflection helpers: Obj creates objects, Wire fills unset fields from sibling components and Fab
 * attaches prefabs. Each test activates the views, runs frames until data arrives and compares the
 * displayed texts. A separate test checks that a map download which fails on the network or on
 * disk ends loading and raises DownloadFailed each time.
 */
using System;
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
using Newtonsoft.Json.Linq;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnitySlippyMap.Layers;
using UnitySlippyMap.Map;
using Xunit;

namespace Tests
{
    public class StatisticsJobTests : GameTest
    {
        /// <summary>The game's player, logged in again through the raw protocol to play matches quickly.</summary>
        private Player Me()
        {
            // Logs in through the raw protocol, so that Call, Challenge and UpdateSession can act
            // as this player separately from the UI client.
            var p = new Player { Url = Server.Url, Email = "player@example.com" };
            p.Call("login", new { PlayerId = p.Email, Password = "secret1", AuthMethod = 0, ClientVersion = "1.0" });
            return p;
        }

        /// <summary>a challenges b, b accepts, then turns (7 play the six rounds), each player answering all right or all wrong.</summary>
        private static int Match(Player a, Player b, bool aRight, bool bRight, int turns = 7)
        {
            // The data.Id of the challenge response is the session id that every later call for
            // this match uses.
            var id = (int)a.Challenge(b.UserId)["data"]["Id"];
            b.Reply(id, true);
            // Even turns belong to b, the challenged player, and odd turns to a. With the default
            // 7 turns, b plays 4 turns and a plays 3; with 0 turns the match is only challenged
            // and accepted.
            for (var t = 0; t < turns; t++)
            {
                // p is the player on turn, o receives the turn next, and right decides whether p
                // answers everything correctly.
                var (p, o, right) = t % 2 == 0 ? (b, a, bRight) : (a, b, aRight);
                var v = p.Call("getsessionupdate", new { SessionId = id })["data"];
                var (rounds, cr, posted) = ((JArray)v["BeerQuizRounds"], (int)v["CurrentRound"], new JArray());
                // A played round maps each question id to its AnswerMask when right, and to an
                // empty string otherwise, so a player scores all or nothing.
                JObject Play(int i, JToken cat, JToken qs) => new JObject { ["Index"] = i, ["Category"] = cat, ["Questions"] = qs, ["UserHasPlayed"] = true,
                    ["UsersAnswers"] = new JObject(qs.Select(q => new JProperty(q["Id"].ToString(), right ? q["AnswerMask"] : ""))) };
                // The player first finishes the current round if it exists and they have not
                // played it yet. Then, if categories are offered, the first one opens a new round
                // at index rounds.Count.
                if (rounds.Count > cr && !(bool)rounds[cr]["UserHasPlayed"]) posted.Add(Play(cr, rounds[cr]["Category"], rounds[cr]["Questions"]));
                if (v["PotentialCategories"] is JArray c) posted.Add(Play(rounds.Count, c[0]["Name"], v["PotentialQuestions"][(string)c[0]["Name"]]));
                // CurrentRound takes the index of the last posted round, and NextPlayersTurn hands
                // the session to the other player.
                p.UpdateSession(new { Id = id, CurrentRound = posted.Last["Index"], NextPlayersTurn = o.UserId, Status = "Draw", Rounds = posted });
            }
            return id;
        }

        /// <summary>Sets the unset public fields of go's components as a scene would: to the component of that type on go; events empty (the engine fills lists and arrays).</summary>
        private static GameObject Wire(GameObject go)
        {
            // Only public instance fields that are null are touched; value-type fields box to
            // non-null and are skipped. Event fields get a fresh instance, component fields get
            // go's component of that exact type (null if there is none), and other fields stay
            // null.
            foreach (var c in go.GetComponents<Component>())
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
            {
                var t = f.FieldType;
                f.SetValue(c, typeof(UnityEventBase).IsAssignableFrom(t) ? Activator.CreateInstance(t) : typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null);
            }
            return go;
        }

        /// <summary>
        /// The prefab is named after the first type, carries all the given types and is wired
        /// before use.
        /// </summary>
        private static GameObject P(params Type[] types) => Wire(FirstScene.Prefab(types[0].Name, types));

        /// <summary>A scene object carrying T and more: a child of parent, else inactive until its fields are set.</summary>
        private static T Obj<T>(GameObject parent = null, params Type[] more) where T : Component
        {
            // The object starts inactive, so that adding components does not run their Awake
            // early. A child is activated at once, but it only runs once its parent is active. A
            // root object stays inactive until the caller activates it after setting its fields.
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(parent?.transform, false);
            foreach (var t in more.Prepend(typeof(T))) go.AddComponent(t);
            go.SetActive(parent != null);
            return Wire(go).GetComponent<T>();
        }

        /// <summary>Sets c's first unset GameObject field to a prefab carrying the types; returns the prefab's first component.</summary>
        private static Component Fab(Component c, params Type[] types)
        {
            var prefab = P(types);
            // Fills the first null public GameObject field that GetFields returns, so calling Fab
            // twice on one component fills successive fields. First throws if no such field
            // remains.
            c.GetType().GetFields().First(f => f.FieldType == typeof(GameObject) && f.GetValue(c) == null).SetValue(c, prefab);
            return prefab.GetComponent(types[0]);
        }

        private static ResultsStatsViewController Results(GameObject parent)
        {
            // The pie chart sits on the same object, so Wire links it into the results view.
            var r = Obj<ResultsStatsViewController>(parent, typeof(UIPieChartController));
            Fab(r, typeof(ResultLineView));
            return r;
        }

        /// <summary>
        /// Joins the chosen text of every T in root and its children, in hierarchy order, separated
        /// by ", ".
        /// </summary>
        private static string Texts<T>(Component root, Func<T, object> text) => string.Join(", ", root.GetComponentsInChildren<T>().Select(text));

        [Fact]
        public void StatisticsAndRankingsShowThePlayedMatches()
        {
            // Match 1: me right, rival wrong, so a win. Match 2: the rival challenges and answers
            // wrong, so another win. Match 3: both right, so a draw. The fourth match is forfeited
            // by me, so a loss. That gives 4 finished games, 2 won (50%), 1 lost, 1 drawn, and 3
            // perfect games where me played all right.
            RegisterAndLogIn();
            var (me, rival) = (Me(), Opponent("Rival", "90402"));
            Opponent("Carl", "10115");
            Match(me, rival, true, false);
            Match(rival, me, false, true);
            Match(me, rival, true, true);
            var lost = Match(me, rival, true, true, 0);
            me.Call("forfeitmatch", new { SessionId = lost });

            // RankViewController sits on the stats object itself, so Wire assigns it to the world
            // rank field read later. The state and district views are children and are assigned
            // explicitly.
            var stats = Obj<PlayerStatsViewController>(null, typeof(RankViewController));
            (stats.Content, stats.ResultsStatsViewController) = (new GameObject("Content"), Results(stats.gameObject));
            (stats.StateRankViewController, stats.DistrictRankViewController) = (Obj<RankViewController>(stats.gameObject), Obj<RankViewController>(stats.gameObject));
            Fab(stats.CategoryStatsViewController = Obj<CategoryStatsViewController>(stats.gameObject), typeof(CategoryStatsCellView));
            // The root was left inactive until all fields were set; activating it starts loading,
            // which ends when Content becomes active.
            stats.gameObject.SetActive(true);
            Assert.True(RunUntil(() => stats.Content.activeSelf));
            var (r, cells) = (stats.ResultsStatsViewController, stats.CategoryStatsViewController.GetComponentsInChildren<CategoryStatsCellView>());
            // Percentages are formatted with P0 in the current culture, so the expected strings
            // match whatever the view produces with the same format. The first category cell shows
            // 100% and the last shows 0%.
            Assert.Equal(new[] { "Finished games: 4", $"Won: 2 ({0.5f:P0})", $"Lost: 1 ({0.25f:P0})", $"Draw: 1 ({0.25f:P0})", "Perfect games: 3", $"{1f:P0}", $"{0f:P0}" },
                new[] { r.TotalMatches, r.TotalWon, r.TotalLost, r.TotalDrawn, r.TotalPerfectMatches, cells[0].Percent, cells[^1].Percent });
            Assert.Equal((1, 3, "Bayern", "München"), (stats.WorldRankViewController.MyRank, stats.WorldRankViewController.MaxRank, stats.StateRankViewController.Location, stats.DistrictRankViewController.Location));

            // The three lists are created as inactive roots; the tab index 0, 1, 2 matches the
            // world, state and city content assignment below.
            var lists = Enumerable.Range(0, 3).Select(i => Obj<RankingListPopulator>()).ToArray();
            var tabs = new GameObject("Ranking").AddComponent<RankingScreenViewController>();
            (tabs.WorldRankingContent, tabs.StateRankingContent, tabs.CityRankingContent) = (lists[0].gameObject, lists[1].gameObject, lists[2].gameObject);
            Assert.Equal(new[] { "Player1, Carl2, Rival3", "Player1, Rival2", "Player1" }, Enumerable.Range(0, 3).Select(i =>
            {
                lists[i].RankType = (RankingType)i;
                Fab(lists[i], typeof(UserRankElementViewController), typeof(Image));
                // Switching tabs fills the chosen list. After the loop only the last tab's list is
                // still active, which shows that switching hides the other lists.
                tabs.OnTabChanged(i);
                Assert.True(RunUntil(() => lists[i].transform.childCount > 0));
                return Texts<UserRankElementViewController>(lists[i], u => u.Name + u.Rank);
            }));
            Assert.Equal(new[] { false, false, true }, lists.Select(l => l.gameObject.activeSelf));

            var friends = Obj<FriendStatsPopulator>();
            // The friend prefab also carries InstantiatePrefab, which Wire assigns as AvatarView;
            // its Prefab and the legend transform are set by hand afterwards.
            var friend = (FriendStatsViewController)Fab(friends, typeof(FriendStatsViewController), typeof(UIPieChartController), typeof(InstantiatePrefab));
            (friend.AvatarView.Prefab, friend.PieChartLegend) = (P(typeof(CharacterViewController)), Obj<CanvasGroup>(friend.gameObject).transform);
            Fab(friend, typeof(ResultLineView));
            friends.gameObject.SetActive(true);
            Assert.True(RunUntil(() => friends.transform.childCount > 0));
            var pvp = Assert.Single(friends.GetComponentsInChildren<FriendStatsViewController>());
            // The rival row shows my results against that opponent, and the expected strings here
            // use one decimal (P1).
            Assert.Equal($"Rival: Won: 2 ({0.5f:P1}), Lost: 1 ({0.25f:P1}), Draw: 1 ({0.25f:P1})", pvp.Name + ": " + Texts<ResultLineView>(pvp, l => l.Text));

            var sessions = Service<IBeerQuizSessionManager>();
            var synced = false;
            // Synchronizing first lets GetGameSession find the forfeited session; it then becomes
            // the current game that the opponent button reads.
            sessions.Synchronize(ok => synced = true);
            Assert.True(RunUntil(() => synced));
            Service<IGameManager<BeerQuizSession>>().GameSession = sessions.GetGameSession(lost);
            var button = Obj<ShowOpponentStatisticsButton>(new GameObject("Match"));
            var popup = (OpponentStatsViewController)Fab(button, typeof(OpponentStatsViewController));
            popup.ResultsStatsView = Results(popup.gameObject);
            button.OnClick();
            Assert.True(RunUntil(() => PopupManager.Instance.Current is OpponentStatsViewController o && o.ResultsStatsView.Model != null));
            var shown = (OpponentStatsViewController)PopupManager.Instance.Current;
            // The rival's own statistics: 1 win from the forfeit out of 4 games (25%), and 1
            // perfect game from the match where both answered right.
            Assert.Equal(("Rival", true, $"Won: 1 ({0.25f:P0})", "Perfect games: 1"), (shown.Username, shown.gameObject.activeSelf, shown.ResultsStatsView.TotalWon, shown.ResultsStatsView.TotalPerfectMatches));
        }

        [Fact]
        public void AMapDownloadThatFailsOrCannotBeWrittenEndsLoadingAndReportsTheFailure()
        {
            // The first download uses a fresh stub server's map URL and is expected to fail as a
            // network error. Then a directory is created at the file's full path, so the second
            // download cannot write its file. failed counts each DownloadFailed, and IsLoading
            // must be false after both.
            var failed = 0;
            var map = new Evolution.Implementations.CachedGenericFile(Path.Combine(DataPath, "Maps"), "Germany.mbtiles");
            map.DownloadFailed += () => failed++;
            Evolution.Common.Task.Create(map.DownloadAndCache(new StubServer.GameServer().MapUrl + map.Filename));
            Assert.True(RunUntil(() => failed == 1 && !map.IsLoading), "network error");
            Directory.CreateDirectory(map.FullPath);
            Evolution.Common.Task.Create(map.DownloadAndCache(Server.MapUrl + map.Filename));
            Assert.True(RunUntil(() => failed == 2 && !map.IsLoading), "write error");
        }

        [Fact]
        public void RegionMapIsLockedUntilBoughtThenShowsTheDownloadedMapWithItsStatistics()
        {
            RegisterAndLogIn();
            Match(Me(), Opponent("Rival", "90402"), true, false);
            var item = new ShopItem { Id = "RegionBayern", TitleKey = "IAPRegionBayernTitle" };
            // Each call builds a new check and region pair. The check requires the item's pack,
            // and passing the check forwards to the region's click.
            SelectRegionStatsBehaviour Region()
            {
                var check = Obj<PreliminaryInAppCheck>(null, typeof(SelectRegionStatsBehaviour));
                var region = check.GetComponent<SelectRegionStatsBehaviour>();
                (check.RequiredPacks, region.Item, region.TitleKey, region.Location, region.Preset) = (new[] { item }, item, "Bayern", "Bayern", SlippyMapPreset.Bayern);
                check.CheckPassed.AddListener(region.OnClick);
                check.gameObject.SetActive(true);
                check.OnClick();
                return region;
            }
            // One map prefab carries the loader, the view model and every populator and legend.
            // Wire links them to each other, including loader.Legend.
            var map = P(typeof(MapStatisticsContentLoader), typeof(RegionalMapStatsViewModel), typeof(RegionalStatsPopulator), typeof(RegionalStatsLegendViewController), typeof(CanvasGroup),
                typeof(SlippyMapMarkersController), typeof(BestPlayersMapPopulator), typeof(BestPlayersLegendPopulator), typeof(BestCategoryPopulator), typeof(CategoryLegendPopulator),
                typeof(BestCitiesMapPopulator), typeof(BestCitiesLegendPopulator));
            var loader = map.GetComponent<MapStatisticsContentLoader>();
            // The UI container, the marker container and the legend container share one child
            // CanvasGroup object.
            loader.UiContainer = map.GetComponent<SlippyMapMarkersController>().ContentContainer = loader.Legend.ContentContainer = Obj<CanvasGroup>(map).gameObject;
            var mapLoader = (SlippyTileMapViewController)Fab(loader, typeof(SlippyTileMapViewController));
            // The inner Fab gives the map loader a download-progress prefab and returns its
            // InstantiatePrefab; the outer Fab then gives that component an activity-indicator
            // prefab.
            Fab(Fab(mapLoader, typeof(InstantiatePrefab), typeof(DownloadInProgressViewController)), typeof(ActivityIndicatorViewController));
            Fab(map.GetComponent<BestPlayersMapPopulator>(), typeof(StatsPositionIconView));
            Fab(Fab(map.GetComponent<BestPlayersLegendPopulator>(), typeof(BestPlayersLegendViewController)), typeof(BestPlayerStatsEntryView));
            Fab(map.GetComponent<BestCategoryPopulator>(), typeof(BestCategoryPieChartView), typeof(UIPieChartController));
            var entry = (BestCategoryLegendEntry)Fab(Fab(map.GetComponent<CategoryLegendPopulator>(), typeof(BestCategoriesLegendView), typeof(ToggleGroup)), typeof(BestCategoryLegendEntry), typeof(Toggle));
            // The toggle listener is added by hand because nothing else connects the entry to its
            // toggle here.
            entry.Toggle.onValueChanged.AddListener(entry.OnValueChanged);
            Fab(map.GetComponent<BestCitiesMapPopulator>(), typeof(TotalMatchesPieChartController), typeof(UIPieChartController));
            Fab(Fab(map.GetComponent<BestCitiesLegendPopulator>(), typeof(TopCitiesLegendViewController)), typeof(BestCityLegendEntryView));
            Screens[UIScreen.SlippyMap].prefab = map;

            // Before purchase the region is locked. A shop popup titled "Pack required" opens
            // while the screen stays on Login, and OnNo closes it.
            Assert.True(Region().IsLocked);
            var shop = (ModularPopup)PopupManager.Instance.Current;
            Assert.Equal(("Pack required", UIScreen.Login), (shop.Title, CurrentScreen));
            shop.OnNo();

            var open = Obj<OpenSlippyMap>();
            (open.Prefab, open.Config) = (mapLoader.gameObject, SlippyMapConfig.Bayern);
            open.gameObject.SetActive(true);
            open.OnClick();
            // Opening the map first shows the download popup. Loading ends with one MBTiles layer
            // pointing at the downloaded file, the popup closed and the map screen current.
            Assert.Equal("Downloading the map...", ((DownloadInProgressViewController)PopupManager.Instance.Current).Model);
            Assert.True(RunUntil(() => MapBehaviour.Instance.Layers.Count == 1 && PopupManager.Instance.Current == null));
            var file = Path.Combine(DataPath, "Maps", "Germany.mbtiles");
            Assert.Equal((true, file, UIScreen.SlippyMap), (File.Exists(file), ((MBTilesLayerBehaviour)MapBehaviour.Instance.Layers[0]).Filepath, CurrentScreen));

            // Storing "1" for the item under "IAP" counts as owning it, so a new region check
            // passes.
            Service<IPlayerPrefs>().Set("IAP", item.Id, "1");
            Assert.False(Region().IsLocked);
            var legend = UnityEngine.Object.FindObjectOfType<RegionalStatsLegendViewController>();
            var model = legend.GetComponent<RegionalMapStatsViewModel>();
            string Markers<T>(Func<T, object> text) => string.Join(", ", MapBehaviour.Instance.Markers.Select(m => text(m.GetComponent<T>())));
            Assert.True(RunUntil(() => legend.Title == "Best players"));
            Assert.Equal("1 Player, 2 Rival", Markers<StatsPositionIconView>(v => v.Position + " " + v.Name));
            Assert.Equal("1 Player, 2 Rival", Texts<BestPlayerStatsEntryView>(legend, e => e.Position + " " + e.Name));
            // Each Next moves the legend on one page: best players, categories, one page not
            // checked here, then best cities.
            model.Next();
            Assert.Equal(("Categories", $"München {1f:P0}, Nürnberg {0f:P0}"), (legend.Title, Markers<BestCategoryPieChartView>(v => v.Location + " " + v.CenterText)));
            var cats = legend.GetComponentInChildren<BestCategoriesLegendView>();
            var names = Texts<BestCategoryLegendEntry>(cats, e => e.CategoryName);
            cats.Model = cats.Model; // a new model replaces the entries
            EngineLoop.Frame();
            Assert.Equal(names, Texts<BestCategoryLegendEntry>(cats, e => e.CategoryName));
            model.Next();
            model.Next();
            Assert.Equal(("Best cities", "München 1, Nürnberg 1"), (legend.Title, Markers<TotalMatchesPieChartController>(c => c.City + " " + c.CenterText)));
            Assert.Equal("1 München, 2 Nürnberg", Texts<BestCityLegendEntryView>(legend, e => e.Position + " " + e.City));

            var lists = Obj<RegionalStatsViewController>();
            Fab(lists.CategoryStatsViewController = Obj<CategoryStatsViewController>(lists.gameObject), typeof(CategoryStatsCellView));
            var top = Enumerable.Range(0, 5).Select(i => Obj<TopCitiesPopulator>(lists.gameObject)).ToArray();
            foreach (var t in top) Fab(t, typeof(TopCityEntryView));
            (lists.TopCitiesPopulator, lists.MostWonPopulator, lists.MostLostPopulator, lists.MostDrawnPopulator, lists.MostGamesPopulator) = (top[0], top[1], top[2], top[3], top[4]);
            Fab(lists.TopPlayersPopulator = Obj<TopPlayersPopulator>(lists.gameObject), typeof(TopPlayerEntryView));
            lists.gameObject.SetActive(true);
            // Init with the bought item's id loads the regional lists; the test waits until the
            // top players populator has a model.
            lists.Init(new IAPIdentifier { Id = item.Id });
            Assert.True(RunUntil(() => lists.TopPlayersPopulator.Model != null));
            Assert.Equal(("Bavaria", "1 Player München 1016, 2 Rival Nürnberg 984", "1 München 1, 2 Nürnberg 0", $"{0.5f:P0}"), (lists.Title,
                Texts<TopPlayerEntryView>(lists, p => $"{p.Position} {p.Name} {p.City} {p.Elo}"), Texts<TopCityEntryView>(top[1], c => $"{c.Position} {c.Name} {c.Value}"),
                lists.GetComponentInChildren<CategoryStatsCellView>().Percent));

            // A region without statistics yet, before any populator subscribed: nothing to show, no throw.
            Make<RegionalStatsPopulator>(p => p.ViewModel = p.gameObject.AddComponent<RegionalMapStatsViewModel>()).ViewModel.Init(new Evolution.Ranking.RestModel.GetRegionalMapStatsResponse());
            // Markers apart vertically keep their places even where their columns overlap; overlapping ones are moved apart.
            var spread = Make<RectTransformRepositioner>();
            // The first and third markers overlap and the second lies far below them; after one
            // frame only the third marker is moved.
            var marks = new[] { Vector2.zero, new Vector2(50, -200), new Vector2(20, 10) }.Select(at => { var r = Make<RectTransform>(); r.anchoredPosition = at; return r; }).ToArray();
            spread._rects.AddRange(marks);
            EngineLoop.Frame();
            Assert.Equal(new[] { Vector2.zero, new Vector2(50, -200), new Vector2(100, -80) }, marks.Select(r => r.anchoredPosition));
        }
    }
}
