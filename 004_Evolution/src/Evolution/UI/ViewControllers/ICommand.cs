namespace Evolution.UI.ViewControllers
{
    /// <summary>
    /// Parameterless commands can be invoked without arguments because args defaults to null.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Invokes a Command.
        /// </summary>
        /// <param name="args">Arguments which can be passed.</param>
        void Invoke(object args = null);
    }
}
