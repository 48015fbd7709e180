/*
 * Round progress: None (a new BeerQuizRound's State), Started or Ended.
 */
namespace QuizCore.Game
{
    public enum RoundState
    {
        None,
        Started,
        Ended
    }
}
