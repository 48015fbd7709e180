/*
 * In-memory IChatService that answers synchronously without a server: it starts with four seeded
 * messages, appends sent ones as Alice, and filters the list by timestamp on each fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evolution.Chat
{
    public class DummyChatService:IChatService
    {
        private List<ChatMessage> DummyChat ;
        public DummyChatService()
        {
            List<ChatMessage> dummyChat = new List<ChatMessage>();
            // All four seeded messages get the current second, so they normally share one
            // timestamp.
            dummyChat.Add(new ChatMessage { Message = "Hallo Welt", Timestamp = GetUnixTimeStamp(), Username = "Alice", IsMine = true });
            dummyChat.Add(new ChatMessage { Message = "Hallo Alice", Timestamp = GetUnixTimeStamp(), Username = "Bob", IsMine = false });
            dummyChat.Add(new ChatMessage { Message = "Wie geht es dir?", Timestamp = GetUnixTimeStamp(), Username = "Alice", IsMine = true });
            dummyChat.Add(new ChatMessage { Message = "Gut danke!", Timestamp = GetUnixTimeStamp(), Username = "Bob", IsMine = false });
            DummyChat = dummyChat;
        }
        public void SendMessage(string message, int friendId, Action onMessageSend)
        {
            DummyChat.Add(new ChatMessage { Message = message, Timestamp = GetUnixTimeStamp(), Username = "Alice", IsMine = true });
        }

        private static int timestamp = 5;
        public void GetMessages(int friendId, Action<List<ChatMessage>> callBack, int lastMessageTimestamp = 0)
        {
            // Only messages strictly newer than lastMessageTimestamp are returned; with the
            // default 0 all are, and a message stamped in the same second as the cursor is left
            // out.
            callBack(DummyChat.FindAll(x => x.Timestamp>lastMessageTimestamp).ToList());
        }

        public void GetNewMessagesCount(int friendId, Action<int> callBack)
        {
            if (callBack != null)
                callBack(3);
        }

        private static int GetUnixTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, with the fraction dropped by the int
            // cast.
            return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }
    }
}
