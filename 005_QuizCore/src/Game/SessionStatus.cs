/*
 * Session states numbered 0 to 6 in declared order, with PendingResponse first.
 */
namespace QuizCore.Game
{
    public enum SessionStatus
    {
        PendingResponse,
        Lost,
        Won,
        YourTurn,
        OpponentsTurn,
        Timeout,
        Rejected
    }
}
