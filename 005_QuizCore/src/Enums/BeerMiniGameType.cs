/*
 * Mini-game kinds for a round. Only None is defined, with value 0.
 */
namespace QuizCore.Enums
{
    public enum BeerMiniGameType
    {
        None
    }
}
