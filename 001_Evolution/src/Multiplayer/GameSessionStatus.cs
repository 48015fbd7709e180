/*
 * Lifecycle states of a multiplayer game session, from pending agreement to its end.
 */
namespace Evolution.Multiplayer
{
    public enum GameSessionStatus
    {
        PendingAgreement,
        Running,
        Rejected,
        Ended,
        TimedOut
    }
}
