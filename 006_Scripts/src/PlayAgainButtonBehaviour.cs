/*
 * Shows a play-again button for the current quiz session and, on confirmation, challenges the same
 * opponent again. Awake gets the services, subscribes to SessionChanged and sets visibility;
 * OnGameSessionChanged applies the same rule whenever the game manager switches sessions, and
 * OnDestroy removes the subscription. A click opens a Yes/No popup. Yes shows a loading popup and
 * calls ChallengeUser, whose response closes the loading popup and then either moves to the main
 * menu or shows a popup for the outcome.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice.Enums;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class PlayAgainButtonBehaviour : MonoBehaviour, IClickable
{
    private IGameManager<BeerQuizSession> _gameManager;
    private IPopup _loadingPopup;
    private ILocalization _localization;
    private BeerQuizSession _quizSession;
    private IBeerQuizSessionManager _sessionManager;

    public void OnClick()
    {
        var popupModel = new Dictionary<PopupElements, string>
        {
            {PopupElements.Title, _localization.GetText("PlayAgainTitle")},
            {PopupElements.Message, _localization.GetText("PlayAgainDesc")},
            {PopupElements.PrimaryButton, _localization.GetText("Yes")},
            {PopupElements.SecondaryButton, _localization.GetText("No")}
        };
        IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(popupModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton | PopupElements.SecondaryButton,
            response =>
            {
                if (response == PopupElements.PrimaryButton)
                {
                    // The opponent is read when Yes is pressed, so it follows any session swapped
                    // in by OnGameSessionChanged after the popup was created.
                    int opponent = _quizSession.MyOpponentId;
                    // Kept in a field so OnChallengeResponseReceived can close it.
                    _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
                    PopupRequest.Send(PopupPriority.Medium, _loadingPopup, false);
                    _sessionManager.ChallengeUser(opponent, OnChallengeResponseReceived);
                }
            });
        PopupRequest.Send(PopupPriority.Medium, popup, false);
    }

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        _sessionManager = Singleton<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        _gameManager = Singleton<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        // The subscription stays in place while the object is inactive, so a later session can
        // turn the button back on.
        _gameManager.SessionChanged += OnGameSessionChanged;
        _quizSession = _gameManager.GameSession;
        bool existingOpenSession = HasOpenSessionAgainstOpponent(_quizSession.MyOpponentId);
        // Visible only when the session is over, did not end by timeout, and no unfinished session
        // against the same opponent exists. Example: a finished session against opponent 42 plus a
        // running one against 42 hides the button.
        gameObject.SetActive(_quizSession.IsOver && _quizSession.Status != BeerQuizSessionStatus.Timeout && !existingOpenSession);
    }

    /// <summary>
    /// Keeps the new session and repeats the visibility rule from Awake for it.
    /// </summary>
    private void OnGameSessionChanged(BeerQuizSession gameSession)
    {
        _quizSession = gameSession;
        bool existingOpenSession = HasOpenSessionAgainstOpponent(gameSession.MyOpponentId);
        gameObject.SetActive(gameSession.IsOver && gameSession.Status != BeerQuizSessionStatus.Timeout && !existingOpenSession);
    }

    private void OnChallengeResponseReceived(ChallengeUserResponseCode response)
    {
        // Closes the waiting popup before any result is shown.
        if (_loadingPopup != null)
        {
            _loadingPopup.Kill(null);
        }
        switch (response)
        {
            // None is treated as a failed session creation; unlike the other cases it passes an
            // explicit null response handler.
            case ChallengeUserResponseCode.None:
            {
                var popupModel = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("SessionCreationFailedTitle")},
                    {PopupElements.Message, _localization.GetText("SessionCreationFailedDesc")},
                    {PopupElements.PrimaryButton, _localization.GetText("Ok")}
                };
                IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(popupModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton, null);
                PopupRequest.Send(PopupPriority.Medium, popup, false);
                break;
            }
            case ChallengeUserResponseCode.Success:
                Debug.Log("Successfully started challenge");
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.MainMenu);
                break;
            case ChallengeUserResponseCode.SessionAlreadyRunning:
            {
                var popupModel = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("SessionAlreadyRunning")},
                    {PopupElements.Message, _localization.GetText("SessionAlreadyRunningDesc")},
                    {PopupElements.PrimaryButton, _localization.GetText("Ok")}
                };
                IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(popupModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton);
                PopupRequest.Send(PopupPriority.Medium, popup, false);
                break;
            }
            case ChallengeUserResponseCode.OpponentNotFound:
            {
                var popupModel = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Title, _localization.GetText("OpponentNotFoundTitle")},
                    {PopupElements.Message, _localization.GetText("OpponentNotFoundDesc")},
                    {PopupElements.PrimaryButton, _localization.GetText("Ok")}
                };
                IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(popupModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton);
                PopupRequest.Send(PopupPriority.Medium, popup, false);
                break;
            }
            // Any other code is only logged; the loading popup is already closed and no popup is
            // shown.
            default:
                Debug.Log("Failed to create game sessions");
                break;
        }
    }

    /// <summary>
    /// Scans every known session's value, ignoring the keys, and returns true at the first session
    /// against opponentId that is not over; an empty collection gives false. The current session
    /// can match only when it is not over, and then the button is hidden anyway.
    /// </summary>
    private bool HasOpenSessionAgainstOpponent(int opponentId)
    {
        Dictionary<int, BeerQuizSession> gameSessions = _sessionManager.GameSessions;
        foreach (KeyValuePair<int, BeerQuizSession> entry in gameSessions)
        {
            BeerQuizSession session = entry.Value;
            if (session.MyOpponentId == opponentId && !session.IsOver)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unsubscribes so the game manager no longer calls into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;
    }
}
