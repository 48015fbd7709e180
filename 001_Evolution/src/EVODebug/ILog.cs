/*
 * Declares a leveled logger; Debug also accepts an exception.
 */
namespace Evolution.EVODebug
{
    public interface ILog
    {
        void Debug(string message);
        void Info(string message);
        void Debug(System.Exception exception);
        void Error(string message);
        void Warn(string message);
    }
}
