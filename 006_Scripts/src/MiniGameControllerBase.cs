using System;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using QuizCore.Game;
using UnityEngine;

/// <summary>
/// Base of a mini game; the game calls OnGameStarted, SetScore and OnGameOver. A round game's
/// score is put on the round before GameOver is raised.
/// </summary>
public abstract class MiniGameControllerBase : MonoBehaviour
{
    public event Action GameStarted;
    public event Action GameOver;

    public bool HasStarted { get; private set; }
    public bool IsRoundGame { get; set; }
    public int Score { get; private set; }
    public abstract string Game { get; }

    protected void OnGameStarted()
    {
        Score = 0;
        HasStarted = true;
        var handler = GameStarted;
        if (handler != null) handler();
    }

    protected void SetScore(int score)
    {
        Score = score;
        ActionData.Broadcast(ActionChannels.TRIGGERS, this, "UPDATE_POINTS", ActionState.NONE, score);
    }

    protected void OnGameOver()
    {
        HasStarted = false;
        if (IsRoundGame)
        {
            var session = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>().GameSession;
            session.Rounds[session.CurrentRound].UsersPoints = Score;
        }
        var handler = GameOver;
        if (handler != null) handler();
    }
}
