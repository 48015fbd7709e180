using Evolution.Webservice.Consumers;
using UnityEngine;

namespace Evolution.Multiplayer
{
    /// <summary>
    /// The server's view of one session, seen from the requesting player; Data is the game's own
    /// state.
    /// </summary>
    public class GameSessionResponse<T> where T : IStateConverter
    {
        public T Data;
        public int SessionId;
        public GameSessionStatus Status;
        public bool IsMyTurn;
        public int OpponentId;
        public string OpponentName;
        public int MyId;
        public string MyName;
        public bool InitiatedChallenge;
        public bool UserHasGivenUp;
        public bool OpponentHasGivenUp;
        public int LastResponseTime;
        public int NewMessageCount;
        public int MyDeltaElo;
    }
}
