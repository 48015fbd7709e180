/*
 * Displays one chat: Init creates a Chat for the friend and turns each message it reports into an
 * instance of MessagePrefab under Container, then scrolls to the bottom. Polling follows the
 * component's enabled state through OnEnable and OnDisable, and SendMessage forwards the input
 * field's text.
 */
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.Chat
{
    public class ChatViewController : MonoBehaviour
    {
        public GameObject Container;
        public GameObject MessagePrefab;
        public InputField InputField;
        public ScrollRect scrollRect;
        public List<MessageViewController> Messages = new List<MessageViewController>();
        private Chat _chat;

        public Chat Chat
        {
            get { return _chat; }
        }

        public void Init(int friendId, IChatService chatService)
        {
            _chat = new Chat(friendId, chatService);
            _chat.OnMessageAdded += OnMessageAdded;
        }

        public void Init(int friendId, IChatService chatService, bool startPolling)
        {
            _chat = new Chat(friendId, chatService);
            _chat.OnMessageAdded += OnMessageAdded;
            // The Chat constructor has already sent its first request with polling on; StopPolling
            // lets that reply arrive but ends the chain of further polls.
            if (!startPolling)
                _chat.StopPolling();
        }

        void OnMessageAdded(ChatMessage message)
        {
            var messageObject = Instantiate(MessagePrefab);
            messageObject.GetComponent<RectTransform>().SetParent(Container.transform,false);
            messageObject.transform.SetAsLastSibling();
            var messageController = messageObject.GetComponent<MessageViewController>();
            messageController.Init(message);
            Messages.Add(messageController);
            // The first forced update lays out the new message so the scroll position is set
            // against the new content height; 0 is the bottom of a ScrollRect.
            Canvas.ForceUpdateCanvases();
            scrollRect.verticalNormalizedPosition = 0f;
            Canvas.ForceUpdateCanvases();
        }

        public void SendMessage()
        {
            _chat.SendMessage(InputField.text.ToString(), () => {});
            InputField.textComponent.text = "";
            InputField.text = "";
        }

        public void OnDisable()
        {
            if (_chat != null) _chat.StopPolling();
        }

        public void OnEnable()
        {
            if (_chat != null)_chat.StartPolling();
        }

        /// <summary>
        /// Only the message views are destroyed; the Chat keeps its own list, so those messages are
        /// not fetched again.
        /// </summary>
        public void Clear()
        {
            foreach (var messageViewController in Messages)
            {
                Destroy(messageViewController.gameObject);
            }
            Messages.Clear();
        }
    }
}
