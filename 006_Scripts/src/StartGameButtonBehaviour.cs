/*
 * Decides whether the start-game button should show for the current quiz session, and sends the
 * player to the next screen when it is pressed. Awake gets the game manager from the service
 * locator, takes its current session and subscribes to session changes. Each assignment to Model
 * recomputes Visible. OnDestroy removes the subscription.
 */
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class StartGameButtonBehaviour : MonoBehaviour, IViewModel<BeerQuizSession>
{
    private IGameManager<BeerQuizSession> _gameManager;
    private BeerQuizSession _model;
    public bool Visible;

    public BeerQuizSession Model
    {
        get { return _model; }
        set
        {
            _model = value;
            // Visible only while the session is not over, it is this user's turn, and the status
            // is UsersTurn.
            Visible = !Model.IsOver && Model.IsMyTurn && Model.Status == BeerQuizSessionStatus.UsersTurn;
        }
    }

    private void Awake()
    {
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        Model = _gameManager.GameSession;
        _gameManager.SessionChanged += OnGameSessionChanged;
    }

    void OnGameSessionChanged(BeerQuizSession session)
    {
        UnityEngine.Debug.Log("Gamesession changed!");
        Model = session;
    }

    public void StartGame()
    {
        // Category selection opens when the round's parity matches who started the challenge: odd
        // rounds if this user initiated it, even rounds otherwise. Example: not initiated, round 2
        // goes to category selection and round 3 goes to the question screen.
        if ((Model.UserInitiatedChallenge && Model.CurrentRound % 2 != 0) ||
            (!Model.UserInitiatedChallenge && Model.CurrentRound % 2 == 0))
        {
            Evolution.EVODebug.GaltaRio.Logger.Debug("goto categorySelection");
            MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.CategorySelection, true);
        }
        else
        {
            MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.QuestionScreen, true);
        }
    }

    private void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;
    }
}
