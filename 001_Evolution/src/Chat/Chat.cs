using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.Common;
using UnityEngine;

namespace Evolution.Chat
{
    /// <summary>
    /// Wraps one conversation with a single friend: fetches history once, then polls for newer
    /// messages and raises OnMessageAdded for each, oldest first.
    /// </summary>
    public class Chat
    {
        private const float PollInterval = 0.5f;
        private readonly IChatService _chatService;
        private readonly int _friendId;
        private bool _poll;
        // True while a poll chain waits or has a request out, so StartPolling lets it go on.
        private bool _chainAlive;

        public event Action<ChatMessage> OnMessageAdded;


        /// <summary>
        /// Holds only messages that were delivered to a subscriber; the last entry's Timestamp is
        /// the cursor for the next poll.
        /// </summary>
        private List<ChatMessage> _messages = new List<ChatMessage>();

        public Chat(int friendId, IChatService chatService)
        {
            _poll = true;
            _chainAlive = true;
            _friendId = friendId;
            _chatService = chatService;
            // The first fetch passes no timestamp, so the service's default of 0 asks for the full
            // history.
            _chatService.GetMessages(_friendId, CallBack);
        }


        /// <summary>
        /// Resumes Polling for new messages
        /// </summary>
        public void StartPolling()
        {
            // Guards against a second poll chain: each callback schedules the next check, so two
            // chains would double the request rate. A chain still waiting or pending goes on.
            if (_poll)
                return;
            _poll = true;
            if (_chainAlive)
                return;
            _chainAlive = true;
            Evolution.Common.Task.Create(CheckForMessage(), true);
        }

        /// <summary>
        /// Cancels and pauses polling for new messages
        /// </summary>
        public void StopPolling()
        {
            _poll = false;
        }

        private void CallBack(List<ChatMessage> chatMessages)
        {
            if (chatMessages != null)
            {
                // Sorting by Timestamp keeps the last stored message the newest, which the next
                // poll's cursor depends on.
                var orderedMessages = chatMessages.OrderBy(x => x.Timestamp);
                foreach (var chatMessage in orderedMessages)
                {
                    var messageAdded = OnMessageAdded;
                    if (messageAdded != null)
                    {
                        OnMessageAdded(chatMessage);
                        _messages.Add(chatMessage);
                    }
                }
            }

            // A response arriving after StopPolling is still delivered but does not reschedule,
            // which ends the poll chain.
            if (_poll == false)
            {
                _chainAlive = false;
                return;
            }
           
            // Reschedules even on a null (failed) response, so errors do not stop polling.
            Evolution.Common.Task.Create(CheckForMessage(), true);
        }

        IEnumerator CheckForMessage()
        {
            // With a 0.5 second interval, at most about two requests a second are made per open
            // chat.
            yield return new WaitForSeconds(PollInterval);
            if (_poll)
            {
                // Passes the newest known timestamp so only later messages are returned; an empty
                // list starts again from 0.
                _chatService.GetMessages(_friendId, CallBack, _messages.Count>0?_messages.Last().Timestamp:0);
            }
            else
                _chainAlive = false;
            yield break;
        }

        /// <summary>
        /// Send a message to the opposing chat partner
        /// </summary>
        /// <param name="text">message content</param>
        /// <param name="onMessageSend"> action being performed after the message is acknowledged to be send to the server</param>
        public void SendMessage(string text, Action onMessageSend)
        {
            _chatService.SendMessage(text, _friendId, onMessageSend);
        }
    }
}
