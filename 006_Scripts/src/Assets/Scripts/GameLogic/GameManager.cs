using System;
using QuizCore.Game;

namespace Assets.Scripts.GameLogic
{
    public class GameManager : IGameManager<BeerQuizSession>
    {
        private readonly IBeerQuizSessionManager _sessionManager;
        private BeerQuizSession _gameSession;

        public event Action<BeerQuizSession> SessionChanged;

        public GameManager(IBeerQuizSessionManager sessionManager)
        {
            _sessionManager = sessionManager;
        }

        /// <summary>
        /// Every assignment raises SessionChanged, also for the same session.
        /// </summary>
        public BeerQuizSession GameSession
        {
            get { return _gameSession; }
            set
            {
                _gameSession = value;
                var handler = SessionChanged;
                if (handler != null) handler(value);
            }
        }

        /// <summary>
        /// Stores a locally changed session for the next synchronisation and, when it is the
        /// current one, shows the change at once.
        /// </summary>
        public void SetDirty(BeerQuizSession session)
        {
            _sessionManager.CacheSession(session);
            if (_gameSession == null || _gameSession.Id == session.Id)
                GameSession = session;
        }
    }
}
