using System;
using System.Collections.Generic;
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
            _sessionManager.SessionsChanged += OnSessionsChanged;
        }

        /// <summary>
        /// Takes in the session manager's new copy of the current match, so that every reader sees
        /// the server's state; not while the user is playing its round, whose answers go to the
        /// local copy.
        /// </summary>
        private void OnSessionsChanged(Dictionary<int, BeerQuizSession> sessions)
        {
            BeerQuizSession synced;
            if (_gameSession == null || !sessions.TryGetValue(_gameSession.Id, out synced) || synced == _gameSession)
                return;
            var round = _gameSession.CurrentRound < _gameSession.Rounds.Length ? _gameSession.Rounds[_gameSession.CurrentRound] : null;
            if (_gameSession.IsMyTurn && round != null && round.UserHasPlayed)
                return;
            GameSession = synced;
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
