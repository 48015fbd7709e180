/*
 * Game-wide service locator; CategoryIdToString fetches ILocalization from its Instance.
 */
using Evolution.Common;
namespace QuizCore.Game
{
    public class GameServices : ServiceLocator<GameServices>
    {
    }
}
