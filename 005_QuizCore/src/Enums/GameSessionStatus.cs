/*
 * Session states, numbered 0 (PendingAgreement) to 4 (TimedOut) in declared order.
 */
namespace QuizCore.Enums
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
