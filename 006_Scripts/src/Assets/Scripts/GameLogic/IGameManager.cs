using System;

namespace Assets.Scripts.GameLogic
{
    /// <summary>
    /// Holds the session the player is looking at and tells listeners when it changes.
    /// </summary>
    public interface IGameManager<T>
    {
        T GameSession { get; set; }

        event Action<T> SessionChanged;

        void SetDirty(T session);
    }
}
