using UnityEngine;

/// <summary>
/// Balance: the tray keeps tipping the way it leans; the player's pushes right it. The score is
/// the whole seconds it stays up, and the game is over when the lean reaches MaxAngle.
/// </summary>
public class BalanceMiniGameController : MiniGameControllerBase
{
    public float MaxAngle = 30f;
    public float TipSpeed = 10f;
    public float PushAngle = 5f;
    public float Angle;

    private float _time;

    public override string Game
    {
        get { return "Balance"; }
    }

    public void StartGame()
    {
        Angle = Random.Range(-1f, 1f);
        _time = 0f;
        OnGameStarted();
    }

    public void PushLeft()
    {
        if (HasStarted) Angle -= PushAngle;
    }

    public void PushRight()
    {
        if (HasStarted) Angle += PushAngle;
    }

    private void Update()
    {
        if (!HasStarted) return;

        _time += Time.deltaTime;
        Angle += (Angle < 0f ? -TipSpeed : TipSpeed) * Time.deltaTime;
        if ((int)_time != Score) SetScore((int)_time);
        if (Mathf.Abs(Angle) >= MaxAngle) OnGameOver();
    }
}
