/*
 * Splits the session manager's sessions into three list views: waiting on the opponent, the user's
 * turn, and finished. The split runs once in Awake, again whenever the manager reports changed or
 * refreshed sessions, and each time the view appears; OnDestroy removes the handlers.
 */
using System.Collections.Generic;
using Assets.Scripts.Misc;
using Evolution;
using Evolution.EVODebug;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class SessionListFeeder : MonoBehaviour
{
    private IBeerQuizSessionManager _sessionManager;

    public SessionListViewController FinishedSessions;
    public SessionListViewController RunningSessions;
    public SessionListViewController WaitingForAgreement;

    void Awake()
    {
        _sessionManager = Evolution.Common.ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();

        if (_sessionManager == null)
        {
            GaltaRio.Logger.Error("Unable to get the session manager. Did you forget to initialize it?");
            // Without the manager every refresh would fail, so the component removes itself and
            // subscribes to nothing.
            Destroy(this);
            return;
        }

        OnSessionsChanged(_sessionManager.GameSessions);
        _sessionManager.SessionsChanged += OnSessionsChanged;
        _sessionManager.SessionsRefreshed += OnSessionsChanged;
    }

    public void OnViewDidAppear()
    {
        OnSessionsChanged(_sessionManager.GameSessions);
    }

    void OnSessionsChanged(Dictionary<int, BeerQuizSession> gamesessions) 
    {
        var sessions = new List<BeerQuizSession>(gamesessions.Values);

        // Each view is optional; Unity's null check skips any view that is not assigned.
        if(WaitingForAgreement)
        {
            // && binds tighter than ||, so sessions waiting for acceptance count only when the
            // user sent the challenge, while sessions waiting on the opponent's turn always count.
            WaitingForAgreement.Model = sessions.FindAll(item => 
                item.Status == BeerQuizSessionStatus.WaitingForOpponentAccept && item.UserInitiatedChallenge
                || item.Status == BeerQuizSessionStatus.WaitingForOpponentsTurn);
        }

        if(RunningSessions)
        {
            RunningSessions.Model = sessions.FindAll(item => item.Status == BeerQuizSessionStatus.UsersTurn);
        }

        if(FinishedSessions)
        {
            FinishedSessions.Model = sessions.FindAll(item => item.IsOver);
        }
    }

    void OnDestroy()
    {
        if(_sessionManager != null)
        {
            _sessionManager.SessionsChanged -= OnSessionsChanged;
            _sessionManager.SessionsRefreshed -= OnSessionsChanged;
        }
    }
}
