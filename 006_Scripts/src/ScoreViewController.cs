/*
 * Keeps the user's and the opponent's point totals for the current session. It reads the session
 * from the game manager in Awake and recomputes both totals whenever the manager raises
 * SessionChanged.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;

/// <summary>
///     Displays the numerical value of the points for round and match
///     updates when models in other viewcontroller change
/// </summary>
public class ScoreViewController : MonoBehaviour, IViewModel<BeerQuizSession>
{
    private IGameManager<BeerQuizSession> _gameManager;

    [HideInInspector]
    public int OpponentPoints;
    [HideInInspector]
    public int UserPoints;

    public BeerQuizSession Model { get; private set; }

    private void Awake()
    {
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        Model = _gameManager.GameSession;
        UpdateView();

        _gameManager.SessionChanged += OnSessionChanged;
    }

    private void OnSessionChanged(BeerQuizSession session)
    {
        Model = session;
        UpdateView();
    }

    private void UpdateView()
    {
        // GetFinalScore(false) supplies the user's total.
        UserPoints = Model.GetFinalScore(false);
        OpponentPoints = GetOpponentPoints();
    }

    private int GetOpponentPoints()
    {
        int points = 0;
        // Opponent points count only for rounds the user has played or has answers for, so the
        // opponent's result for a round stays out of the total until the user has finished it. A
        // null Rounds array, or a null round entry, adds nothing.
        foreach (BeerQuizRound round in Model.Rounds ?? new BeerQuizRound[0])
        {
            if (round == null)
            {
                continue;
            }

            if (round.UserHasPlayed || round.UsersAnswers != null)
            {
                points += round.OpponentsPoints;
            }
        }
        return points;
    }
}
