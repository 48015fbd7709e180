/*
 * Turns chat operations into webservice calls through the inherited manager. Each request object
 * is serialized with Json.NET and passed to Consume under an operation name, and the reply JSON is
 * handled in a callback. Message text is percent-escaped on send and unescaped on receipt, so
 * those two steps must stay paired. Replies are read as a WSResponse whose data part is reshaped
 * into the typed response class before results reach the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Web;
using Newtonsoft.Json;
using UnityEngine;
using Evolution.Common;
using WSResponse = Evolution.Web.WSResponse;

namespace Evolution.Chat
{
    public class ChatService : WebConsumerBase, IChatService
    {
        public ChatService(IWebserviceManager manager) : base(manager)
        {
        }

        public void SendMessage(string message, int friendId, Action onMessageSend)
        {
            // EscapeDataString percent-encodes the text, e.g. "hi there" becomes "hi%20there";
            // GetMessages reverses it with UnescapeDataString.
            var request = new SendMessageGETRequest {Message = Uri.EscapeDataString(message), FriendId = friendId};
            _manager.Consume("SendMessage", JsonConvert.SerializeObject(request), (json) =>
            {
                onMessageSend();
            }, true);
        }

        public void GetMessages(int friendId, Action<List<ChatMessage>> callBack, int lastMessageTimestamp=0)
        {
            var request = new GetChatGETRequest {LastMessageTimestamp=lastMessageTimestamp,FriendId = friendId};
            _manager.Consume("GetChat", JsonConvert.SerializeObject(request), json =>
            { 
                
                try
                {
                    WSResponse res = JsonConvert.DeserializeObject<WSResponse>(json);
                    // The data part is serialized back to JSON and deserialized again, which
                    // converts whatever Json.NET built for it into a GetChatGETResponse.
                    GetChatGETResponse chatMessageList =
                        JsonConvert.DeserializeObject<GetChatGETResponse>(
                            JsonConvert.SerializeObject(res.data));

                    // A reply without a message list passes null to the callback, the same value
                    // used for a failure below.
                    if (chatMessageList.Messages == null && callBack != null)
                        callBack(chatMessageList.Messages);
                    else if (callBack != null)
                    {
                        chatMessageList.Messages.ForEach(message => message.Message = Uri.UnescapeDataString(message.Message));
                        callBack.Invoke(chatMessageList.Messages.Select(x =>
                        {
                            // IsMine is true only where the sender name equals the manager's
                            // Username exactly.
                            x.IsMine = (_manager.Username == x.Username);
                            return x;
                        }).ToList());
                    }
                }
                catch (Exception e)
                {
                    // Any parse or handling error, including a null data part, is logged and
                    // reported to the callback as null.
                    Debug.LogError(e);
                    if (callBack != null)
                        callBack(null);
                }
            }, true);
        }

        public void GetNewMessagesCount(int friendId, Action<int> callBack)
        {
            var request = new GetNewMessagesCountGETRequest
            {
                ChatPartnerId = friendId,
                UserId =_manager.UserId
            };

            _manager.Consume("GetNewMessagesCount", JsonConvert.SerializeObject(request),
                json =>
                {
                    WSResponse res = JsonConvert.DeserializeObject<WSResponse>(json);

                // A status other than "OK" and a missing response both report 0, which a caller
                // cannot tell apart from no new messages.
                if (res.status != "OK")
                {
                    if (callBack != null)
                        callBack(0);
                    return;
                }

                GetNewMessagesCountGETResponse response = JsonConvert.DeserializeObject<GetNewMessagesCountGETResponse>(
                        JsonConvert.SerializeObject(res.data));

                    if (response == null)
                    {
                        if (callBack != null)
                        callBack(0);
                        return;
                    }

                    if (callBack != null)
                        callBack(response.NewMessagesCount);
                },false);
        }
    }
}
