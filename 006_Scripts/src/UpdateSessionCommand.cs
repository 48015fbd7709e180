/*
 * Refreshes the current quiz session from the server. Awake resolves the services, takes the game
 * manager's current session and subscribes to SessionChanged so _session follows later changes.
 * Execute requests an update for that session's id, and OnDestroy removes the subscription. Awake
 * must have run before Execute.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using QuizCore.Game;
using QuizCore.Webservice;
using UnityEngine;

public class UpdateSessionCommand : MonoBehaviour, ICommand
{
    private ILocalization _localization;
    private IBeerQuizSessionManager _sessionManager;
    private IGameManager<BeerQuizSession> _gameManager;
    private BeerQuizSession _session;

	public UpdateSessionCommand()
	{		
	}

    void Awake()
    {
        _sessionManager = ServiceContainer.Instance.GetService<IBeerQuizSessionManager>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();

        _gameManager = ServiceContainer.Instance.GetService<IGameManager<BeerQuizSession>>();
        _gameManager.SessionChanged += OnGameSessionChanged;
        _session = _gameManager.GameSession;
    }

    private void OnGameSessionChanged(BeerQuizSession session)
    {
        _session = session;
    }

    public void Execute()
	{
        // Skips while the session manager is synchronizing, so a second loading popup is not
        // stacked.
        if (_sessionManager.IsSynchronizing)
            return;

        var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("Synchronizing"));
        PopupRequest.Send(PopupPriority.High, loadingPopup);

        _sessionManager.GetSessionUpdate(_session.Id, "de", delegate(BeerQuizSession session)
        {
            // A null answer leaves both sessions unchanged. Otherwise the manager's stored copy
            // for that id replaces the game manager's session, and the popup closes in either
            // case.
            if (session != null)
            {
                _gameManager.GameSession = _sessionManager.GetGameSession(session.Id);
                _session = _sessionManager.GetGameSession(session.Id);
            }
            
            loadingPopup.Kill();
        });
	}

    void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;
    }

}
