/*
 * Plain serializable data for chat: ChatMessage holds one message, and the other classes are the
 * JSON shapes ChatService sends to, or reads back from, the SendMessage, GetChat and
 * GetNewMessagesCount calls.
 */
using System;
using System.Collections.Generic;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Newtonsoft.Json;
using Evolution.Common;
using Evolution.Web;
using UnityEngine;

namespace Evolution.Chat
{
    [Serializable]
    public class ChatMessage
    {
        public string Username;
        public string Message;
        /// <summary>
        /// Whole seconds since the Unix epoch; Chat sends the newest one it holds back as
        /// LastMessageTimestamp to ask only for later messages.
        /// </summary>
        public int Timestamp;
        public bool IsMine;
    }

    [Serializable]
    public class SendMessageGETRequest
    {
        public int FriendId;
        public string Message;
    }

    [Serializable]
    public class GetChatGETRequest
    {
        public int FriendId;
        public int LastMessageTimestamp;
    }

    [Serializable]
    public class GetChatGETResponse
    {
        public List<ChatMessage> Messages;
    }

    [Serializable]
    public class GetNewMessagesCountGETRequest
    {
        public int UserId;
        public int ChatPartnerId;
    }

    [Serializable]
    public class GetNewMessagesCountGETResponse
    {
        public int NewMessagesCount;
    }

   
}
