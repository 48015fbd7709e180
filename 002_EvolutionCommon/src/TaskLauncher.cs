namespace Evolution.Common
{
    /// <summary>
    /// Runs the coroutines of Task.
    /// </summary>
    public class TaskLauncher : MonoSingleton<TaskLauncher>
    {
    }
}
