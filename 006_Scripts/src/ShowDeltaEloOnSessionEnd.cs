/*
 * Shows a match result popup whenever the current game session is over, both at wake-up and each
 * time the game manager reports a new session. It keeps the last popup it opened, so a newer
 * result replaces it, and it forgets the popup once that popup closes. Subscriptions to the
 * manager and the popup are removed on destroy.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class ShowDeltaEloOnSessionEnd : MonoBehaviour
{
    public GameObject MatchResultPopup;

    private IGameManager<BeerQuizSession> _gameManager;
    private BeerQuizSession _gameSession;

    private IPopup _popup;

    public AudioClip WinClip;
    public AudioClip LostClip;


    private void Awake()
    {
        _gameManager = Singleton<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        _gameManager.SessionChanged += OnGameSessionChanged;

        _gameSession = _gameManager.GameSession;
        // Handles the session already present at wake-up; later sessions arrive through
        // SessionChanged.
        ShowPopup();
    }


    private void OnGameSessionChanged(BeerQuizSession session)
    {
        _gameSession = session;
        ShowPopup();
    }



    private void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;

        if (_popup != null)
            _popup.Closed -= OnPopupClosed;
    }


    private void ShowPopup()
    {
        // Only sessions that are over get a result popup; other statuses leave any open popup
        // alone.
        if (_gameSession.IsOver)
        {
            // Killing the previous popup first keeps this component to one open result popup.
            if (_popup != null)
                _popup.Kill();

            var showResultCommand = new ShowResultCommand(_gameSession, MatchResultPopup);
            showResultCommand.Execute();
            _popup = showResultCommand.ResultPopup;
            _popup.Closed += OnPopupClosed;
        }
    }

    private void OnPopupClosed()
    {
        // Clearing the reference stops a later ShowPopup or OnDestroy from acting on a popup that
        // has already closed.
        _popup = null;
    }
}
