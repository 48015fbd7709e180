/*
 * On click, builds a user from the current session's opponent fields and shows the opponent
 * statistics page from Prefab as a popup. Update keeps this button last among its siblings.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;

public class ShowOpponentStatisticsButton : MonoBehaviour, IClickable
{
    public GameObject Prefab;

    public void OnClick()
    {
        IGameManager<BeerQuizSession> gameManager = Singleton<Evolution.ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        GameObject page = Instantiate(Prefab);
        OpponentStatsViewController opponentStatsController = page.GetComponent<OpponentStatsViewController>();
        // If the prefab lacks OpponentStatsViewController, nothing is shown.
        if (opponentStatsController != null)
        {
            Debug.Log("Opponent:" + gameManager.GameSession.OpponentsAvatarJson);
            var user = new User {InventoryJson = gameManager.GameSession.OpponentsAvatarJson, Name = gameManager.GameSession.MyOpponentsName, UserId = gameManager.GameSession.MyOpponentId, Rank = gameManager.GameSession.OpponentRank};
            opponentStatsController.Init(user);

            PopupRequest.Send(PopupPriority.Medium, opponentStatsController, false);
            opponentStatsController.Hide();
        }
    }

    private void Update()
    {
        // Being last draws it above its siblings. hasChanged is not cleared here, so this repeats
        // each frame while the flag stays set.
        if (transform.parent.hasChanged)
            transform.SetAsLastSibling();
    }
}
