/*
 * Client-side view of one multiplayer match. It is built from a server GameSessionResponse, holds
 * a game-specific payload T, and is refreshed in place through Update from a newer session. The
 * payload decides Status from the server's raw status, the give-up flags and the turn, and IsOver
 * derives the end of the match from Status. Equality compares only session ids, and
 * OnPropertyChanged reports only changes in the new-message count.
 */
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using System;

namespace Evolution.Multiplayer
{
    public class GameSession<T> : IEquatable<GameSession<T>> where T : IStateConverter
    {
        public T PayLoad;
        private Action<string, object, object> _onPropertyChanged;

        public int Id { get; set; }
        public int MyOpponentId { get; set; }
        public string MyOpponentsName { get; set; }
        public int MyId { get; set; }
        public string MyName { get; set; }
        public bool UserInitiatedChallenge { get; set; }
        public int LastResponseTime { get; set; }
        public bool IsMyTurn { get; set; }
        public int NewMessageCount { get; set; }
        public SessionStatus Status { get; set; }
        public bool NeedsSynchronization { get; set; }
        public bool OpponentGaveUp { get; set; }
        public bool UserGaveUp { get; set; }
        public int MyDeltaElo { get; set; }

        public GameSession()
        {
        }

        public GameSession(GameSessionResponse<T> response)
        {
            PayLoad = response.Data;
            Id = response.SessionId;
            MyOpponentId = response.OpponentId;
            MyOpponentsName = response.OpponentName;
            MyId = response.MyId;
            MyName = response.MyName;
            UserInitiatedChallenge = response.InitiatedChallenge;
            LastResponseTime = response.LastResponseTime;
            IsMyTurn = response.IsMyTurn;
            NewMessageCount = response.NewMessageCount;
            UserGaveUp = response.UserHasGivenUp;
            OpponentGaveUp = response.OpponentHasGivenUp;
            MyDeltaElo = response.MyDeltaElo;
            // Without a payload there is nothing to interpret the server status, so Status falls
            // back to Unknown.
            Status = response.Data != null ? response.Data.GetStatus(response.Status, response.UserHasGivenUp, response.OpponentHasGivenUp, response.IsMyTurn) : SessionStatus.Unknown;
        }

        public bool IsOver
        {
            // By De Morgan this is true when Status is Won, Lost, Draw, Timeout, Rejected,
            // OpponentGaveUp or UserGaveUp. Any other value, including Unknown, counts as a match
            // still in progress.
            get { return !(Status != SessionStatus.Won && Status != SessionStatus.Lost && Status != SessionStatus.Draw && Status != SessionStatus.Timeout && Status != SessionStatus.Rejected && Status != SessionStatus.OpponentGaveUp) || Status == SessionStatus.UserGaveUp; }
        }

        /// <summary>
        /// Two sessions with the same Id are equal even if every other field differs.
        /// </summary>
        public virtual bool Equals(GameSession<T> other)
        {
            if (other == null || Id != other.Id) return false;
            return true;
        }

        public override string ToString()
        {
            return
                $"PayLoad: {(PayLoad != null ? PayLoad.ToString() : "")}, Id: {Id}, MyOpponentId: {MyOpponentId}, MyOpponentsName: {MyOpponentsName}, MyId: {MyId}, MyName: {MyName}, UserInitiatedChallenge: {UserInitiatedChallenge}, LastResponseTime: {LastResponseTime}, IsMyTurn: {IsMyTurn}, Status: {Status}, NeedsSynchronization: {NeedsSynchronization}, IsOver: {IsOver}";
        }

        public void Update(GameSession<T> response)
        {
            if (response == null) throw new ArgumentNullException("response");

            // The event fires before any field is copied, so handlers that read this session still
            // see the old values. Only NewMessageCount is reported, with its old and new counts.
            if (NewMessageCount != response.NewMessageCount)
            {
                PropertyChanged("NewMessageCount", NewMessageCount, response.NewMessageCount);
            }

            // Every field is overwritten, including Id, regardless of whether it changed.
            IsMyTurn = response.IsMyTurn;
            Id = response.Id;
            MyOpponentId = response.MyOpponentId;
            MyOpponentsName = response.MyOpponentsName;
            MyId = response.MyId;
            MyName = response.MyName;
            UserInitiatedChallenge = response.UserInitiatedChallenge;
            LastResponseTime = response.LastResponseTime;
            NewMessageCount = response.NewMessageCount;
            UserGaveUp = response.UserGaveUp;
            OpponentGaveUp = response.OpponentGaveUp;
            // This is always reset to false, whatever the incoming session holds.
            NeedsSynchronization = false;
            // The payload object is shared by reference with the incoming session, not copied.
            PayLoad = response.PayLoad;
            MyDeltaElo = response.MyDeltaElo;
            Status = response.Status;
        }

        private void PropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var handler = _onPropertyChanged;
            handler?.Invoke(propertyName, oldValue, newValue);
        }

        public event Action<string, object, object> OnPropertyChanged
        {
            add
            {
                _onPropertyChanged += value;
            }
            remove
            {
                _onPropertyChanged -= value;
            }
        }
    }
}
