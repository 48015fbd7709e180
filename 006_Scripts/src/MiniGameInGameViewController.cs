/*
 * Shows View only while the mini game is running. The initial state comes from HasStarted in
 * Awake, the GameStarted and GameOver events switch it, IsRoundGame is copied every frame, and
 * both handlers are removed on destroy.
 */
using UnityEngine;

public class MiniGameInGameViewController : MonoBehaviour
{
    public bool IsRoundGame;
    public MiniGameControllerBase MiniGameBase;
    public GameObject View;

    private void Awake()
    {
        MiniGameBase.GameStarted += OnMiniGameStarted;
        MiniGameBase.GameOver += OnMiniGameOver;
        View.SetActive(MiniGameBase.HasStarted);
    }

    private void Update()
    {
        IsRoundGame = MiniGameBase.IsRoundGame;
    }

    private void OnMiniGameOver()
    {
        View.SetActive(false);
    }

    private void OnMiniGameStarted()
    {
        View.SetActive(true);
    }

    private void OnDestroy()
    {
        MiniGameBase.GameOver -= OnMiniGameOver;
        MiniGameBase.GameStarted -= OnMiniGameStarted;
    }
}
