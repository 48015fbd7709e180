using System;
using System.Linq;
using Assets.Scripts.Types;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MatchJobTests : GameTest
    {
        static IBeerQuizSessionManager Manager => Service<IBeerQuizSessionManager>();

        static T Make<T>(Action<T> set = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>Waits until the shown popup says <paramref name="text"/>; returns it.</summary>
        static ModularPopup Popup(string text)
        {
            ModularPopup p = null;
            RunUntil(() => (p = PopupManager.Instance.Current as ModularPopup) != null && (p.Title + "|" + p.Description).Contains(text));
            Assert.Contains(text, p?.Title + "|" + p?.Description);
            return p;
        }

        BeerQuizSession OnlySession(int opponent) => Manager.GameSessions.Values.Single(s => s.MyOpponentId == opponent);

        /// <summary>A user row as the lists build it: FriendListButton with a name label and an avatar instantiator.</summary>
        static GameObject UserRowPrefab()
        {
            var row = FirstScene.Prefab("UserRow", typeof(FriendListButton), typeof(Text), typeof(InstantiatePrefab));
            row.GetComponent<InstantiatePrefab>().Prefab = Avatar();
            row.GetComponent<FriendListButton>().NameLabel = row.GetComponent<Text>();
            row.GetComponent<FriendListButton>().PrefabInstantiator = row.GetComponent<InstantiatePrefab>();
            return row;
        }

        static GameObject Avatar()
        {
            var a = FirstScene.Prefab("Avatar", typeof(CharacterViewController));
            a.GetComponent<CharacterViewController>().SlotViewController = new System.Collections.Generic.List<SlotViewController>();
            return a;
        }

        static InstantiatePrefab Indicator() => Make<InstantiatePrefab>(i => i.Prefab = FirstScene.Prefab("Indicator"));

        [Fact]
        public void ChallengeRandomOpponent()
        {
            RegisterAndLogIn();
            var rival = Opponent();
            Make<PlayAgainstRandomPlayerBehaviour>().OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(rival.UserId).Status);
            Assert.Equal("PendingAgreement", (string)rival.Sessions()["data"]["Sessions"][0]["Status"]);

            Make<PlayNewGameViewController>().ChallengeAnyUser();
            Popup("No opponent was found.");
        }

        [Fact]
        public void ChallengePlayerFoundByNameThenAgain()
        {
            RegisterAndLogIn();
            var rival = Opponent("Rival");
            Opponent("Other");
            var find = Make<FindPlayerViewController>(f =>
            {
                f.Input = f.gameObject.AddComponent<InputField>();
                f.Buttons = new GameObject("Buttons");
                f.ActivityIndicator = Indicator();
                f.UserElementPrefab = UserRowPrefab();
                f.VerticalLayoutGroupTransform = new GameObject("List").transform;
            });
            find.Input.text = "riv";
            EngineLoop.Frame();
            find.Find();
            Assert.True(RunUntil(() => find.VerticalLayoutGroupTransform.childCount == 1));
            var row = find.VerticalLayoutGroupTransform.GetChild(0).GetComponent<FriendListButton>();
            Assert.Equal("Rival", row.NameLabel.text);
            row.OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(rival.UserId).Status);

            row.OnClick();
            Popup("You already have a match against this player.");
            Assert.Single(Manager.GameSessions);
        }

        [Fact]
        public void ChallengePlayerFromFriendList()
        {
            RegisterAndLogIn();
            var friend = Opponent("Buddy");
            Opponent("Stranger");
            var added = false;
            Web<ISocialService>().AddFriend(new User { UserId = friend.UserId }, () => added = true);
            Assert.True(RunUntil(() => added));
            var list = Make<PlayVersusFriendViewController>(f =>
            {
                f.Input = f.gameObject.AddComponent<InputField>();
                f.Buttons = new GameObject("Buttons");
                f.ActivityIndicator = Indicator();
                f.FriendElementPrefab = UserRowPrefab();
                f.ListTransform = new GameObject("List").transform;
            });
            Assert.True(RunUntil(() => list.ListTransform.childCount == 1));
            var row = list.ListTransform.GetChild(0).GetComponent<FriendListButton>();
            Assert.Equal("Buddy", row.NameLabel.text);
            row.OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(friend.UserId).Status);
        }

        [Fact]
        public void ChallengeNearbyPlayerFromRadar()
        {
            RegisterAndLogIn();
            var near = Opponent("Neighbour", "80331");
            Opponent("FarAway", "10115");
            var item = FirstScene.Prefab("RadarItem", typeof(RadarItemView), typeof(CanvasGroup), typeof(Image));
            item.GetComponent<RadarItemView>().SelectedIcon = item.GetComponent<Image>();
            var radar = Make<RadarView>(r => r.Transform = r.GetComponent<RectTransform>());
            Make<RadarPopulator>(p => { p.Radar = radar; p.RadarItemPrefab = item; });
            Assert.True(RunUntil(() => radar.Model.Count == 1));
            var card = Make<RadarOpponentViewController>(c => c.InstantiateAvatarView = Make<InstantiatePrefab>(i => i.Prefab = Avatar()));
            card.Model = ((RadarItemView)radar.Model[0]).Model;
            Assert.Equal("Neighbour", card.PlayerName);
            card.OnChallengeOpponent();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(near.UserId).Status);
        }

        static int Me => Web<IUserAuthorization>().User.UserId;

        [Fact]
        public void AnswerChallenges()
        {
            RegisterAndLogIn();
            Player rival = Opponent("Rival"), other = Opponent("Other");
            rival.Challenge(Me);
            other.Challenge(Me);
            Manager.RefreshNow();
            Popup("Rival challenges you. Do you accept?").OnOk();
            Assert.True(RunUntil(() => OnlySession(rival.UserId).Status == BeerQuizSessionStatus.UsersTurn));
            Popup("Other challenges you. Do you accept?").OnNo();
            Assert.True(RunUntil(() => OnlySession(other.UserId).Status == BeerQuizSessionStatus.Rejected));
            Assert.Equal("Running", (string)rival.Sessions()["data"]["Sessions"][0]["Status"]);
            Assert.Equal("Rejected", (string)other.Sessions()["data"]["Sessions"][0]["Status"]);
            Assert.Equal(2, Server.Calls.Count(c => c.StartsWith("replychallengerequest")));
        }

        static SessionListViewController SessionList()
        {
            var row = FirstScene.Prefab("SessionRow", typeof(SessionListButton), typeof(InstantiatePrefab));
            row.GetComponent<InstantiatePrefab>().Prefab = Avatar();
            row.GetComponent<SessionListButton>().PrefabInstantiator = row.GetComponent<InstantiatePrefab>();
            return Make<SessionListViewController>(l => l.SessionButtonPrefab = row);
        }

        static string Rows(SessionListViewController list) => string.Join(",", list.GetComponentsInChildren<SessionListButton>().Select(b => b.OpponentName));

        [Fact]
        public void MatchListGroupsRefreshesAndClears()
        {
            RegisterAndLogIn();
            Player a = Opponent("Anna"), b = Opponent("Ben"), c = Opponent("Cleo");
            var feeder = Make<SessionListFeeder>(f => { f.WaitingForAgreement = SessionList(); f.RunningSessions = SessionList(); f.FinishedSessions = SessionList(); });
            Make<SessionPollingActivator>();
            Manager.ChallengeUser(a.UserId);
            Manager.ChallengeUser(c.UserId);
            b.Challenge(Me);
            Popup("Ben challenges you").OnOk();
            int cs = Manager.GameSessions.Values.Single(s => s.MyOpponentId == c.UserId).Id;
            c.Reply(cs, false);

            Make<UpdateSessionListCommand>().Execute();
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions) == "Cleo"));
            Assert.Equal("Anna", Rows(feeder.WaitingForAgreement));
            Assert.Equal("Ben", Rows(feeder.RunningSessions));

            b.Call("forfeitmatch", new { SessionId = OnlySession(b.UserId).Id, b.UserId });
            RunUntil(() => false, 1.1f); // the clearing below must come later than the last finish
            EngineLoop.SendToAll("OnApplicationFocus", true);
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions).Split(',').Length == 2 && Rows(feeder.RunningSessions) == ""));

            Make<EmptyFinishedSessionsListButton>().OnClick();
            Popup("Remove all finished games from the list?").OnOk();
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions) == ""));
            int syncs = Server.Calls.Count(x => x.StartsWith("getallsessions"));
            Manager.RefreshNow();
            Assert.True(RunUntil(() => Server.Calls.Count(x => x.StartsWith("getallsessions")) > syncs && !Manager.IsSynchronizing));
            Assert.Equal("", Rows(feeder.FinishedSessions));
            Assert.Equal("Anna", Rows(feeder.WaitingForAgreement));
        }
    }
}
