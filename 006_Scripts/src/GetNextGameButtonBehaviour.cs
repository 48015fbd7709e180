/*
 * Moves the game manager to the next session in the session manager's key order, wrapping to the
 * first, when there are at least two sessions.
 */
using System.Collections.Generic;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using QuizCore.Game;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public class GetNextGameButtonBehaviour : MonoBehaviour
{
    private IGameManager<BeerQuizSession> _gameManager;
    private IBeerQuizSessionManager _sessionManager;

    private void Awake()
    {
        _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
    }

    public void GoToNextGame()
    {
        var sessionIds = new List<int>(_sessionManager.GameSessions.Keys);
        if (sessionIds.Count <= 1)
            return;

        BeerQuizSession session = _gameManager.GameSession;
        int index = sessionIds.IndexOf(session.Id);
        // With keys [4, 7, 9] and current session 9, the index is 2, the last one, so it wraps to
        // 0 and picks 4. An id not in the list gives -1 and so also picks index 0.
        if (index < sessionIds.Count - 1)
            index++;
        else
            index = 0;

        var nextSession = _sessionManager.GetGameSession(sessionIds[index]);
        
        if(nextSession.Equals(_gameManager.GameSession))
            return;
        

        _gameManager.GameSession = nextSession;
    }
}
