/*
 * Fills one chat message view from a ChatMessage: text, sender name and local time, then sets the
 * tint value, the Empty spacer's sibling position and the sender indicator's placement by whether
 * the message is the user's own. ChatViewController calls Init right after instantiating the
 * prefab.
 */
using System;
using Evolution.Common;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Evolution.Chat
{
    public class MessageViewController : MonoBehaviour
    {
        public Text Text;
        public Text User;
        public Text Time;
        public GameObject Empty;
        public RectTransform SenderIndicator;
        public string DateTimeFormat = "HH:mm";

        public Color UserMessageColor;
        public Color FriendMessageColor;

        public Color Tint;

        public void Init(ChatMessage message)
        {
            Text.text = message.Message;
            User.text = message.Username;
            // Timestamp is read as Unix seconds and shown in the device's local time with
            // DateTimeFormat, hours and minutes by default.
            Time.text = UnixTimeStampToDateTime(message.Timestamp).ToString(DateTimeFormat);
         
            if (message.IsMine)
            {
                Tint = UserMessageColor;
                // Putting Empty first or last among its siblings changes which end of the row it
                // takes in a layout ordered by sibling index.
                Empty.transform.SetAsFirstSibling();
                AlignSenderIndicator(true);
            }
            else
            {
                Tint = FriendMessageColor;
                Empty.transform.SetAsLastSibling();
                AlignSenderIndicator(false);
            }
        }

        // http://stackoverflow.com/questions/249760/how-to-convert-unix-timestamp-to-datetime-and-vice-versa
        private DateTime UnixTimeStampToDateTime(int unixTimeStamp)
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            // For example 90 becomes 00:01:30 UTC, then shifted into the local time zone.
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dtDateTime;
        }

        private void AlignSenderIndicator(bool isMine)
        {
            var transform = SenderIndicator;

            if (isMine)
            {
                transform.anchorMin = new Vector2(1, 1);
                transform.anchorMax = new Vector2(1, 1);
                transform.pivot = new Vector2(1, 1);
                // The top-right pivot sits on the parent's top-right corner and the x scale of -1
                // mirrors the indicator about it, so it sticks out past the right edge; the other
                // branch puts that pivot on the top-left corner, outside the left edge.
                transform.localScale = new Vector3(-1,1,1);
                transform.anchoredPosition = Vector2.zero;
                
            }
            else
            {
                transform.anchorMin = new Vector2(0, 1);
                transform.anchorMax = new Vector2(0, 1);
                transform.pivot = new Vector2(1, 1);
                transform.anchoredPosition = Vector2.zero;
                transform.localScale = Vector3.one;
            }
        }
    }
}
