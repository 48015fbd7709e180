namespace Evolution.EVODebug
{
    /// <summary>
    /// Logger used by the connection layer, including for exceptions.
    /// </summary>
    public interface ILog
    {
        void Debug(string p0);
        void Info(string s);
        void Debug(System.Exception p0);
        void Error(string s);
        void Warn(string s);
    }
}
