/*
 * Fetches the ranking list for the minigame named in Game and shows it in a popup built from
 * Prefab. A click shows a loading popup and requests the scores; the response closes that popup,
 * fills the highscore controller and queues it.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using UnityEngine;

public class ShowMiniGameHighscoresBehaviour : MonoBehaviour, IClickable
{
    private ILocalization _localization;
    private IPopup _loadingPopup;
    private IRankingService _rankingService;
    public GameObject Prefab;
    public string Game;

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        _rankingService = Singleton<WebserviceLocator>.Instance.GetService<IRankingService>();
    }

    public void OnClick()
    {
        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Medium, _loadingPopup, false);
        _rankingService.GetMinigameRankingList(Game, OnMiniGameScoresReceived);
    }

    private void OnMiniGameScoresReceived(MiniGameHighscore[] scores)
    {
        // Relies on OnClick having set _loadingPopup before the request.
        _loadingPopup.Kill(null);
        GameObject page = Object.Instantiate(Prefab);
        MiniGameHighscoreViewController controller = page.GetComponent<MiniGameHighscoreViewController>();
        // Only the game named "Balance" shows its scores as times; every other name uses points.
        controller.Format = Game == "Balance" ? ScoreFormat.Time : ScoreFormat.Points;
        controller.Model = scores;
        PopupRequest.Send(PopupPriority.Medium, controller, false);

    }
}
