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
    }
}
