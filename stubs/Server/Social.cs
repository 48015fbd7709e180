// Stand-in for the game's server (not available): friends and chat.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StubServer
{
    public partial class GameServer
    {
        class Msg { public int From, Ts; public string Text; }
        readonly Dictionary<(int, int), List<Msg>> _chats = new Dictionary<(int, int), List<Msg>>();

        List<Msg> Chat(int a, int b) { var k = (Math.Min(a, b), Math.Max(a, b)); return _chats.TryGetValue(k, out var l) ? l : _chats[k] = new List<Msg>(); }
        /// <summary>Messages from o to v newer than v's CHAT/Chat_&lt;o&gt; seen-stamp.</summary>
        int NewMsgs(User v, int o) { var seen = v.Int("CHAT", "Chat_" + o); return Chat(v.Id, o).Count(m => m.From == o && m.Ts > seen); }

        void RegisterSocial()
        {
            _methods["GetFriends"] = r => Ok(new { Friends = r.Caller.Friends.Select(U).Where(u => u != null).Select(u => UJ(u)).ToList() });
            _methods["AddFriend"] = r =>
            {
                var f = U(I(r.J, "FriendId", -1));
                if (f == null || f == r.Caller) return Err(100, "PlayerNotFound");
                r.Caller.Friends.Add(f.Id);
                return Ok();
            };
            _methods["RemoveFriend"] = r => { r.Caller.Friends.Remove(I(r.J, "FriendId", -1)); return Ok(); };
            _methods["FindFriend"] = r =>
            {
                var s = (S(r.J, "lookupString") ?? "").Trim();
                var found = s == "" ? new List<User>() : Users.Values.Where(u => u != r.Caller && (u.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || Eq(u.Email, s))).Take(20).ToList();
                return found.Count == 0 ? Err(100, "PlayerNotFound") : Ok(new { Friends = found.Select(u => UJ(u)).ToList() });
            };

            _methods["SendMessage"] = r =>
            {
                var f = U(I(r.J, "FriendId", -1));
                var text = S(r.J, "Message");
                if (f == null || string.IsNullOrEmpty(text)) return Err(100, "PlayerNotFound");
                var l = Chat(r.Caller.Id, f.Id);
                var last = l.LastOrDefault();
                // A resent request (client retry) is stored once.
                if (last != null && last.From == r.Caller.Id && last.Text == text && Now - last.Ts < 10) return Ok();
                // Strictly increasing stamps: the client's cursor is the last stamp it has seen.
                l.Add(new Msg { From = r.Caller.Id, Text = text, Ts = Math.Max(Now, last == null ? 0 : last.Ts + 1) });
                return Ok();
            };
            _methods["GetChat"] = r =>
            {
                int f = I(r.J, "FriendId", -1), after = I(r.J, "LastMessageTimestamp");
                return Ok(new { Messages = Chat(r.Caller.Id, f).Where(m => m.Ts > after).Select(m => new { Username = U(m.From)?.Name, Message = m.Text, Timestamp = m.Ts, IsMine = false }).ToList() });
            };
            _methods["GetNewMessagesCount"] = r => Ok(new { NewMessagesCount = NewMsgs(r.Caller, I(r.J, "ChatPartnerId", -1)) });
        }
    }
}
