/*
 * Tests the chat badge and view, the friend search and friend list, and the Facebook invite button
 * in a running game against the stub server. Each component's references are wired by hand. Child,
 * Inactive, Avatar and Row build the small object trees these components need. Components are made
 * on inactive objects so their fields can be set before activation runs their startup code. Popup
 * checks the text of the current confirmation dialog. Rows renders a list as comma-separated
 * names, and Server.Calls, the log of calls the stub received, is used to count polls and check
 * requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.GameLogic;
using Evolution.Chat;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SocialJobTests : GameTest
    {
        static T Child<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            // Reuses a component of type T if the object already has one, as with the
            // RectTransform given to the constructor, instead of adding a second.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static T Inactive<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            // The object is deactivated before AddComponent, so the component's Awake and OnEnable
            // wait until the test activates it.
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static InstantiatePrefab Avatar(GameObject parent)
        {
            var i = Child<InstantiatePrefab>(parent);
            i.Prefab = FirstScene.Prefab("Avatar", typeof(CharacterViewController));
            return i;
        }

        static FriendListButton Row()
        {
            // The row comes from the FriendCell prefab. Its label, avatar spawner and both buttons
            // are attached here as children.
            var row = FirstScene.Prefab("FriendCell", typeof(FriendListButton)).GetComponent<FriendListButton>();
            row.NameLabel = Child<Text>(row.gameObject);
            row.PrefabInstantiator = Avatar(row.gameObject);
            row.AddButtonGameObject = Child<Button>(row.gameObject).gameObject;
            row.RemoveButtonGameObject = Child<Button>(row.gameObject).gameObject;
            return row;
        }

        static ModularPopup Popup(string text)
        {
            var popup = (ModularPopup)PopupManager.Instance.Current;
            Assert.Equal(text, popup.Description);
            return popup;
        }

        /// <summary>
        /// A name gets + when its remove button is visible and ? when its add button is visible.
        /// For example, "Rival+" is a friend and "Rival?" is someone who can be added.
        /// </summary>
        static string Rows(Transform list) => string.Join(",", Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<FriendListButton>())
            .Select(b => b.NameLabel.text + (b.RemoveButtonGameObject.activeInHierarchy ? "+" : "") + (b.AddButtonGameObject.activeInHierarchy ? "?" : "")));

        [Fact]
        public void ChatWithTheOpponentShowsMessagesInOrderAndTheBadgeUntilSeen()
        {
            RegisterAndLogIn();
            var rival = Opponent();
            var loaded = false;
            Service<IInventoryManager>().GetInventory(_ => loaded = true);
            var sessions = Service<IBeerQuizSessionManager>();
            sessions.ChallengeUser(rival.UserId);
            // Both the inventory load and the single created session must finish before that
            // session is made the current game session.
            Assert.True(RunUntil(() => loaded && sessions.GameSessions.Count == 1));
            Service<IGameManager<BeerQuizSession>>().GameSession = sessions.GameSessions.Values.First();
            foreach (var text in new[] { "Hi & hello", "Ready?" })
                rival.Call("SendMessage", new { FriendId = Service<IWebserviceManager>().UserId, Message = Uri.EscapeDataString(text) });

            var badge = Inactive<InGameChatButtonViewController>();
            var button = badge.gameObject;
            button.SetActive(true);
            // Activating the badge makes it show the icon with a count of 2, one for each unread
            // message.
            Assert.True(RunUntil(() => badge.ShowIcon));
            Assert.Equal("2", badge.NewMessagesCount);

            var view = Inactive<ChatViewController>();
            var chat = view.gameObject;
            var bubble = FirstScene.Prefab("Message", typeof(MessageViewController)).GetComponent<MessageViewController>();
            bubble.Text = Child<Text>(bubble.gameObject);
            bubble.User = Child<Text>(bubble.gameObject);
            bubble.Time = Child<Text>(bubble.gameObject);
            bubble.Empty = Child<RectTransform>(bubble.gameObject).gameObject;
            bubble.SenderIndicator = Child<RectTransform>(bubble.gameObject);
            view.MessagePrefab = bubble.gameObject;
            view.Container = chat;
            view.InputField = Child<InputField>(chat);
            view.InputField.textComponent = Child<Text>(chat);
            view.scrollRect = Child<ScrollRect>(chat);
            // The opener links the view to the current opponent set above, so activating the chat
            // loads the rival's two messages.
            var opener = chat.AddComponent<OpenChatWithCurrentOpponent>();
            opener.ChatViewController = view;
            opener.AvatarInstantiator = Avatar(chat);
            opener.UserAvatarInstantiator = Avatar(chat);
            chat.SetActive(true);
            Assert.True(RunUntil(() => view.Messages.Count == 2));
            view.InputField.text = "Fine, you?";
            view.SendMessage();
            Assert.True(RunUntil(() => view.Messages.Count == 3));
            // Messages appear oldest first. One counts as the player's own when its Empty spacer
            // is the first sibling.
            Assert.Equal(new[] { "Rival: Hi & hello", "Rival: Ready?", "Player: Fine, you? (mine)" },
                view.Messages.Select(m => m.User.text + ": " + m.Text.text + (m.Empty.transform.GetSiblingIndex() == 0 ? " (mine)" : "")));
            // Sending clears the input field.
            Assert.Equal("", view.InputField.text);

            // Four disable/enable cycles must not pile up polling. Over about 2.1 seconds, the
            // number of GetChat calls may grow only by 1 to 5.
            for (var i = 0; i < 4; i++) { view.OnDisable(); view.OnEnable(); }
            int Polls() => Server.Calls.Count(c => c.StartsWith("GetChat"));
            var polls = Polls();
            RunUntil(() => false, 2.1f);
            Assert.InRange(Polls() - polls, 1, 5);
            chat.SetActive(false);
            // Closing the chat writes a Chat_ key for the rival through SetKeyValue. The test
            // waits until two such calls have been made.
            Assert.True(RunUntil(() => Server.Calls.Count(c => c.StartsWith("SetKeyValue") && c.Contains("\"Chat_" + rival.UserId + "\"")) == 2));
            button.SetActive(false);
            button.SetActive(true);
            // After re-enabling, the badge count drops to 0 and the icon hides.
            Assert.True(RunUntil(() => badge.NewMessagesCount == "0"));
            Assert.False(badge.ShowIcon);

            view.Clear();
            // After Init with false reloads the three messages, no GetChat poll may happen in the
            // next 1.1 seconds.
            view.Init(rival.UserId, Web<IChatService>(), false);
            Assert.True(RunUntil(() => view.Messages.Count == 3));
            polls = Polls();
            RunUntil(() => false, 1.1f);
            Assert.Equal(polls, Polls());
        }

        [Fact]
        public void PlayersAreFoundByNameAndAddedListedAndRemovedAsFriendsAfterAConfirm()
        {
            RegisterAndLogIn();
            var rival = Opponent();
            var other = Opponent("Other");
            var find = Inactive<FindFriendViewController>();
            var go = find.gameObject;
            find.SearchField = Child<InputField>(go);
            find.ActivityIndicator = Child<Image>(go).gameObject;
            find.NoFriendsFoundText = Child<Text>(go).gameObject;
            find.NoFriendsFoundText.SetActive(false);
            find.ListTransform = Child<RectTransform>(go);
            find.FriendCellPrefab = Row().gameObject;
            go.SetActive(true);
            // Runs one search and waits until the activity indicator hides. It then runs one more
            // frame before comparing the rows.
            void Find(string query, string rows)
            {
                find.SearchField.text = query;
                find.FindFriends();
                Assert.True(RunUntil(() => !find.ActivityIndicator.activeInHierarchy));
                EngineLoop.Frame();
                Assert.Equal(rows, Rows(find.ListTransform));
            }
            Find("nobody", "");
            Assert.True(find.NoFriendsFoundText.activeSelf);
            // A partial name matches: "riv" lists Rival as someone who can be added, and Other is
            // not matched.
            Find("riv", "Rival?");
            var found = find.ListTransform.GetChild(0).GetComponent<FriendListButton>();
            found.AddFriend();
            Popup("Do you want to add Rival to your friends?").OnOk();
            // Confirming the popup sends AddFriend with the rival's id and turns the row into a
            // friend row.
            Assert.True(RunUntil(() => Rows(find.ListTransform) == "Rival+"));
            Assert.Contains("AddFriend {\"FriendId\":" + rival.UserId + "}", Server.Calls);
            // Once Rival is a friend, the same search lists nobody.
            Find("riv", "");

            var friends = Inactive<FriendListViewController>();
            var list = friends.gameObject;
            friends.ListTransform = list.transform;
            friends.FriendCellPrefab = find.FriendCellPrefab;
            list.SetActive(true);
            Assert.Equal("Rival+", Rows(list.transform));
            var row = list.transform.GetChild(0).GetComponent<FriendListButton>();
            row.RemoveFriend();
            // Declining leaves the friend in place. Only the confirmed second try sends
            // RemoveFriend, which must appear exactly once.
            Popup("Do you want to remove Rival from your friends?").OnNo();
            row.RemoveFriend();
            Popup("Do you want to remove Rival from your friends?").OnOk();
            Assert.True(RunUntil(() => Rows(list.transform) == "Rival?"));
            Assert.Single(Server.Calls, c => c.StartsWith("RemoveFriend"));
            Find("riv", "Rival?");

            // A manager that never fetched the list (as after a new log-in) lists the stored friends too after an add.
            var manager = new FriendManager(Web<ISocialService>());
            User[] listed = null;
            // Rival is added through the service, not through the new manager. The manager then
            // adds Other and lists its friends, and both must be there.
            Web<ISocialService>().AddFriend(new User { UserId = rival.UserId }, () => manager.AddFriend(new User { UserId = other.UserId }, () => manager.GetFriends(f => listed = f)));
            Assert.True(RunUntil(() => listed != null));
            Assert.Equal(new[] { "Other", "Rival" }, listed.Select(u => u.Name).OrderBy(n => n));
            var removed = false;
            // With the dummy social service given null, RemoveFriend still calls its callback.
            new FriendManager(new Evolution.Webservice.Consumers.SocialDummyService(null)).RemoveFriend(new User { UserId = 1 }, () => removed = true);
            Assert.True(removed);
        }

        [Fact]
        public void OnlyFacebookPlayersSeeTheInviteButtonWhichSignsInAndSendsTheInvitation()
        {
            // AppLink is set before activation. Whether the button stays active depends on the
            // stored AuthorizationMethod.
            SendFacebookInvitationBehaviour Button()
            {
                var button = Inactive<SendFacebookInvitationBehaviour>();
                button.AppLink = Server.Url;
                button.gameObject.SetActive(true);
                return button;
            }
            Assert.False(Button().gameObject.activeInHierarchy);
            // After 1 is stored under AuthorizationMethod, the next button stays active.
            PlayerPrefs.SetInt("AuthorizationMethod", 1);
            var invite = Button();
            Assert.True(invite.gameObject.activeInHierarchy);
            var log = new StringWriter();
            var console = Console.Out;
            // Console output is captured during the click and restored in finally, even if the
            // click throws. Afterwards FB must be logged in and the log must report the sent
            // invitation.
            Console.SetOut(log);
            try { invite.OnClick(); }
            finally { Console.SetOut(console); }
            Assert.True(FB.IsLoggedIn);
            Assert.Contains("Successfully sent app invitation", log.ToString());
        }
    }
}
