/*
 * Shows the list of minigames, each with the player's best score. On Awake it collects the child
 * MinigameViewController components, hides Content, shows a loading popup and asks the ranking
 * service for minigame scores. When the answer arrives it removes the popup, reveals Content and
 * assigns the scores. The Scores setter then gives every child controller its highscore, matched
 * by Game.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Ranking;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

public class MinigameSelectionViewController : MonoBehaviour
{
    private IPopup _loadingPopup;
    private ILocalization _localization;
    private List<MinigameViewController> _minigameControllers;
    private MinigameScore[] _scores;

    public GameObject Content;

    public MinigameScore[] Scores
    {
        get { return _scores; }
        set
        {
            _scores = value;
            foreach (var minigameViewController in _minigameControllers)
            {
                // Games missing from the answer are reset to 0 rather than keeping an earlier
                // value.
                var currentScore = value.FirstOrDefault(x => x.Game == minigameViewController.Game);

                if (currentScore != null)
                {
                    minigameViewController.Highscore = currentScore.Score;
                    continue;
                }

                minigameViewController.Highscore = 0;
            }
        }
    }

    private void Awake()
    {
        // Collected before the score request is sent, because the Scores setter loops over this
        // list.
        _minigameControllers = GetComponentsInChildren<MinigameViewController>().ToList();

        Content.SetActive(false);

        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.VeryHigh, _loadingPopup, false);
        Singleton<WebserviceLocator>.Instance.GetService<IRankingService>().
            GetMinigameScores(answer =>
            {
                if (_loadingPopup != null)
                    _loadingPopup.Kill();

                Content.SetActive(true);
                Scores = answer.Scores;
            });
    }
}
