using System;
using UnityEngine;

/// <summary>
/// Base of a mini game; the game calls OnGameStarted and OnGameOver, and a round game has put its
/// points on the round before OnGameOver.
/// </summary>
public abstract class MiniGameControllerBase : MonoBehaviour
{
    public event Action GameStarted;
    public event Action GameOver;

    public bool HasStarted { get; private set; }
    public bool IsRoundGame { get; set; }

    protected void OnGameStarted()
    {
        HasStarted = true;
        var handler = GameStarted;
        if (handler != null) handler();
    }

    protected void OnGameOver()
    {
        HasStarted = false;
        var handler = GameOver;
        if (handler != null) handler();
    }
}
