using Evolution.Common;
namespace QuizCore.Game
{
    /// <summary>
    /// Game-wide service locator.
    /// </summary>
    public class GameServices : ServiceLocator<GameServices>
    {
    }
}
