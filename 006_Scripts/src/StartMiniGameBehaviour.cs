using UnityEngine;
using Evolution.UI.Popup;
using Evolution.Common;
using Evolution.Ranking;
using Evolution.Webservice;

public class StartMiniGameBehaviour : MonoBehaviour { 

    public GameObject gamePrefab;


    public void StartMiniGame()
    {

       // The instance is not kept. The minigame screen is opened after it is created; the score
       // of the free game is sent when it is over.
       GameObject game = Instantiate(gamePrefab);
       var miniGame = game.GetComponentInChildren<MiniGameControllerBase>();
       miniGame.GameOver += () => ServiceLocator<WebserviceLocator>.Instance.GetService<IRankingService>().UpdateMinigameScore(miniGame.Score, miniGame.Game, null);
       MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.InMinigame);
    }
}
