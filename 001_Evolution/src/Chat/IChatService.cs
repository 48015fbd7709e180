/*
 * Declares callback-based chat operations: sending to a friend, fetching messages after an
 * optional timestamp, and counting new ones.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Chat
{
    public interface IChatService
    {
        void SendMessage(string message, int friendId, Action onMessageSend);
        void GetMessages(int friendId, Action<List<ChatMessage>> callBack, int lastMessageTimestamp = 0);
        void GetNewMessagesCount(int friendId, Action<int> callBack);
    }
}
