namespace Evolution.Multiplayer
{
    /// <summary>
    /// Builds the game-specific state object for a session.
    /// </summary>
    public interface IPayloadFactory<T> where T : IStateConverter  
    {
        T CreateInstance(GameSession<T> gameSession);
    }
}
