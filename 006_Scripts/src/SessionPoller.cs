/*
 * Polls the server every five seconds for the current game session while the view is shown and the
 * opponent is to move, storing each update in the game manager until it becomes the user's turn.
 * The session id follows the game manager's SessionChanged event. A static flag tells pending
 * callbacks to drop their result once the view has disappeared or been destroyed.
 */
using System.Collections;
using Evolution.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class SessionPoller : MonoBehaviour, IViewController
{
    private const int RefreshRateInSeconds = 5;
    /// <summary>
    /// Static, so it is shared by every poller instance; any one of them disappearing also makes
    /// pending replies for the others be dropped.
    /// </summary>
    private static bool _forgetUpdate;
    private Assets.Scripts.GameLogic.IGameManager<BeerQuizSession> _gameManager;
    /// <summary>
    /// Keeps at most one request pending; if a reply takes longer than the five-second wait, the
    /// next loop passes skip sending.
    /// </summary>
    private bool _isGettingUpdate;
    private Evolution.Common.Task _pollingTask;
    private int _sessionId;
    private IBeerQuizSessionManager _sessionManager;
    private readonly string _language = "de";

    public void OnViewDidAppear()
    {
        _forgetUpdate = false;
        if (_gameManager.GameSession.Status == BeerQuizSessionStatus.WaitingForOpponentsTurn)
            _pollingTask = new Evolution.Common.Task(DoPolling());
    }

    public void OnViewDidDisappear()
    {
        if (_pollingTask != null && _pollingTask.IsRunning)
            _pollingTask.Kill();
        _forgetUpdate = true;
    }

    private void Awake()
    {
        _gameManager = Evolution.Common.ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<Assets.Scripts.GameLogic.IGameManager<BeerQuizSession>>();
        _sessionManager = Evolution.Common.ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        _sessionId = _gameManager.GameSession.Id;
        _gameManager.SessionChanged += OnGameSessionChanged;
    }

    private void OnGameSessionChanged(BeerQuizSession session)
    {
        _sessionId = session.Id;
    }

    private void OnDestroy()
    {
        if (_pollingTask != null && _pollingTask.IsRunning)
            _pollingTask.Kill();
        _gameManager.SessionChanged -= OnGameSessionChanged;
        _forgetUpdate = true;
    }

    public IEnumerator DoPolling()
    {
        var isMyTurn = false;

        while (!isMyTurn)
        {
            if (!_isGettingUpdate) //check if one request is pending
            {
                _isGettingUpdate = true;
                _sessionManager.GetSessionUpdate(_sessionId, _language, session =>
                {
                    if (!_forgetUpdate && session != null)
                    {
                        _gameManager.GameSession = session;
                        // This is the loop's exit condition, and it is only checked again after
                        // the current wait ends.
                        isMyTurn = _gameManager.GameSession.IsMyTurn;
                    }
                    _isGettingUpdate = false;
                });
            }

            yield return new WaitForSeconds(RefreshRateInSeconds);
        }
    }
}
