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
    }
}
