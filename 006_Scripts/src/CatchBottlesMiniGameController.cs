using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Catch bottles: bottles fall in lanes (x = lane, y = height from 1 to 0); the player moves the
/// crate between lanes. A caught bottle scores one; the game is over when Lives bottles are dropped.
/// </summary>
public class CatchBottlesMiniGameController : MiniGameControllerBase
{
    public int Lanes = 3;
    public int Lives = 3;
    public float FallTime = 2f;
    public float SpawnInterval = 1f;
    public int Lane;
    public List<Vector2> Bottles = new List<Vector2>();

    private int _dropped;
    private float _spawnTimer;

    public override string Game
    {
        get { return "CatchBottles"; }
    }

    public void StartGame()
    {
        Bottles.Clear();
        _dropped = 0;
        _spawnTimer = 0f;
        Lane = Lanes / 2;
        OnGameStarted();
    }

    public void MoveLeft()
    {
        Lane = Mathf.Max(Lane - 1, 0);
    }

    public void MoveRight()
    {
        Lane = Mathf.Min(Lane + 1, Lanes - 1);
    }

    private void Update()
    {
        if (!HasStarted) return;

        if ((_spawnTimer -= Time.deltaTime) <= 0f)
        {
            _spawnTimer = SpawnInterval;
            Bottles.Add(new Vector2(Random.Range(0, Lanes), 1f));
        }

        for (var i = Bottles.Count - 1; i >= 0; i--)
        {
            var bottle = Bottles[i];
            bottle.y -= Time.deltaTime / FallTime;
            if (bottle.y > 0f)
            {
                Bottles[i] = bottle;
                continue;
            }

            Bottles.RemoveAt(i);
            if ((int)bottle.x == Lane)
                SetScore(Score + 1);
            else if (++_dropped >= Lives)
            {
                OnGameOver();
                return;
            }
        }
    }
}
