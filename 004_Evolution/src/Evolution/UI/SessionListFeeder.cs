/*
 * Splits the game session manager's sessions across up to three list view controllers: challenges
 * waiting for agreement that the user started, sessions in play, and finished sessions. The
 * constructor looks up the manager through the service locator, fills the lists once, then
 * subscribes to both change and refresh events. Each event re-filters the whole dictionary.
 * OnViewDidAppear forces the same re-fill, and Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Multiplayer;
using Evolution.Webservice.Enums;

namespace Evolution.UI
{
    public class SessionListFeeder<T> : IDisposable where T : IStateConverter
    {
        private IGameSessionManager<T> _sessionManager;

        private readonly SessionListViewController<T> _finishedSessions;
        private SessionListViewController<T> _runningSessions;
        private readonly SessionListViewController<T> WaitingForAgreement;

        public SessionListFeeder(SessionListViewController<T> runningSessions, SessionListViewController<T> waitingForAgreement, SessionListViewController<T> finishedSessions)
        {
            _finishedSessions = finishedSessions;
            _runningSessions = runningSessions;
            WaitingForAgreement = waitingForAgreement;

            _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameSessionManager<T>>();
            if (_sessionManager == null)
            {
                // With no manager, the lists keep their default contents and no events are
                // subscribed.
                return;
            }
            // The lists are filled before subscribing, so the views show current state without
            // waiting for the first event.
            OnSessionsChanged(_sessionManager.GameSessions);
            _sessionManager.SessionsChanged += OnSessionsChanged;
            _sessionManager.SessionsRefreshed += OnSessionsChanged;
        }

        public void OnViewDidAppear()
        {
            OnSessionsChanged(_sessionManager.GameSessions);
        }

        private void OnSessionsChanged(Dictionary<int, GameSession<T>> gamesessions)
        {
            // FindAll builds a new list for each controller, so the in-place sort in each Model
            // setter cannot affect the others.
            List<GameSession<T>> sessions = new List<GameSession<T>>(gamesessions.Values);

            // Each controller may be null; a null controller is skipped, so callers can leave a
            // category out.
            if (WaitingForAgreement != null)
            {
                WaitingForAgreement.Model = sessions.FindAll(item => item.Status == SessionStatus.WaitingForAgreement && item.UserInitiatedChallenge);
            }
            if (_runningSessions != null)
            {
                _runningSessions.Model = sessions.FindAll(item => item.Status == SessionStatus.WaitingForOpponentsTurn || item.Status == SessionStatus.UsersTurn);
            }
            if (_finishedSessions != null)
            {
                _finishedSessions.Model = sessions.FindAll(item => item.IsOver);
            }
        }

        public void Dispose()
        {
            if (_sessionManager != null)
            {
                _sessionManager.SessionsChanged -= OnSessionsChanged;
                _sessionManager.SessionsRefreshed -= OnSessionsChanged;
            }
        }
    }
}
