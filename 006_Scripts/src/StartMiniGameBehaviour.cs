using UnityEngine;
using Evolution.UI.Popup;

public class StartMiniGameBehaviour : MonoBehaviour { 

    public GameObject gamePrefab;


    public void StartMiniGame()
    {

       // The instance is not kept. The minigame screen is opened after it is created.
       GameObject game = Instantiate(gamePrefab);
       MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.InMinigame);
    }
}
