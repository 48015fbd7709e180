using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameLogic;
using Evolution.Chat;
using Evolution.UI.Popup;
using Evolution.Webservice;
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
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static InstantiatePrefab Avatar(GameObject parent)
        {
            var i = Child<InstantiatePrefab>(parent);
            i.Prefab = FirstScene.Prefab("Avatar", typeof(CharacterViewController));
            i.Prefab.GetComponent<CharacterViewController>().SlotViewController = new List<SlotViewController>();
            return i;
        }

        [Fact]
        public void ChatWithTheOpponentShowsMessagesInOrderAndTheBadgeUntilSeen()
        {
            RegisterAndLogIn();
            var rival = Opponent();
            var loaded = false;
            Service<IInventoryManager>().GetInventory(_ => loaded = true);
            var sessions = Service<IBeerQuizSessionManager>();
            sessions.ChallengeUser(rival.UserId);
            Assert.True(RunUntil(() => loaded && sessions.GameSessions.Count == 1));
            Service<IGameManager<BeerQuizSession>>().GameSession = sessions.GameSessions.Values.First();
            foreach (var text in new[] { "Hi & hello", "Ready?" })
                rival.Call("SendMessage", new { FriendId = Service<IWebserviceManager>().UserId, Message = Uri.EscapeDataString(text) });

            var button = new GameObject("ChatButton");
            button.SetActive(false);
            var badge = button.AddComponent<InGameChatButtonViewController>();
            button.SetActive(true);
            Assert.True(RunUntil(() => badge.ShowIcon));
            Assert.Equal("2", badge.NewMessagesCount);

            var chat = new GameObject("Chat", typeof(RectTransform));
            chat.SetActive(false);
            var view = chat.AddComponent<ChatViewController>();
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
            var opener = chat.AddComponent<OpenChatWithCurrentOpponent>();
            opener.ChatViewController = view;
            opener.AvatarInstantiator = Avatar(chat);
            opener.UserAvatarInstantiator = Avatar(chat);
            chat.SetActive(true);
            Assert.True(RunUntil(() => view.Messages.Count == 2));
            view.InputField.text = "Fine, you?";
            view.SendMessage();
            Assert.True(RunUntil(() => view.Messages.Count == 3));
            Assert.Equal(new[] { "Hi & hello|Rival", "Ready?|Rival", "Fine, you?|Player" }, view.Messages.Select(m => m.Text.text + "|" + m.User.text));
            Assert.Equal("", view.InputField.text);
            Assert.Equal("Rival", opener.OpponentName);

            RunUntil(() => false, 2.1f);
            chat.SetActive(false);
            Assert.True(RunUntil(() => Server.Calls.Count(c => c.StartsWith("SetKeyValue") && c.Contains("\"Chat_" + rival.UserId + "\"")) == 2));
            button.SetActive(false);
            button.SetActive(true);
            Assert.True(RunUntil(() => badge.NewMessagesCount == "0"));
            Assert.False(badge.ShowIcon);
        }
    }
}
