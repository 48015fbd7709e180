/*
 * Starts a new quiz session against a random user or against one chosen by id. Awake fetches the
 * game session service and localization. ChallengeAnyUser and ChallengeUser both send their result
 * to OnChallengeUserResponseReceived. That handler either switches to the main menu or shows a
 * localized popup with one OK button for a failure. The opponent id comes in as text through
 * OpponentIdString.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PlayNewGameViewController : MonoBehaviour
{
    private IGameSessionService _gameSessionService;
    private ILocalization _localization;

    /// <summary>
    /// -1 means no opponent has been chosen; ChallengeUser does nothing while this holds.
    /// </summary>
    private int _opponentId = -1;
    private readonly string _opponentIdString = string.Empty;

    public string OpponentIdString
    {
        get { return _opponentIdString; }
        set
        {
            // Empty input keeps the previous id. Text that fails to parse makes TryParse write 0,
            // so the id becomes 0 rather than staying -1.
            if (!string.IsNullOrEmpty(value))
                int.TryParse(value, out _opponentId);
        }
    }

    private void Awake()
    {
        _gameSessionService = Singleton<WebserviceLocator>.Instance.GetService<IGameSessionService>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void ChallengeAnyUser()
    {
        // When the locator returned no service, the request is skipped without any feedback.
        if (_gameSessionService != null)
        {
            _gameSessionService.ChallengeAnyUser(OnChallengeUserResponseReceived);
        }
    }

    private void OnChallengeUserResponseReceived(ChallengeUserResponseCode code)
    {
        switch (code)
        {
            // Each failure popup names its three content entries in the flag mask passed to
            // Create, so those elements are shown.
            case ChallengeUserResponseCode.Error:
                var sessionCreationFailedContent = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Headline, _localization.GetText("SessionCreationFailedTitle")},
                    {PopupElements.Message, _localization.GetText("SessionCreationFailedDesc")},
                    {PopupElements.Option1, _localization.GetText("Ok")}
                };

                var sessionCreationFailedDialog = MonoSingleton<PopupFactory>.Instance.Create(sessionCreationFailedContent, PopupElements.Message | PopupElements.Headline | PopupElements.Option1);
                PopupRequest.Send(PopupPriority.VeryHigh, sessionCreationFailedDialog, false);
                break;
            case ChallengeUserResponseCode.NoError:
                Debug.Log("Successfully started challenge");
                // Switch Game View
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.MainMenu, false);
                break;
            case ChallengeUserResponseCode.SessionAlreadyRunning:
                var sessionAlreadyRunningContent = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Headline, _localization.GetText("SessionAlreadyRunning")},
                    {PopupElements.Message, _localization.GetText("SessionAlreadyRunningDesc")},
                    {PopupElements.Option1, _localization.GetText("Ok")}
                };

                var sessionAlreadyRunningDialog = MonoSingleton<PopupFactory>.Instance.Create(sessionAlreadyRunningContent, PopupElements.Message | PopupElements.Headline | PopupElements.Option1);
                PopupRequest.Send(PopupPriority.VeryHigh, sessionAlreadyRunningDialog, false);
                break;

            case ChallengeUserResponseCode.UserNotFound:
                var userNotFoundContent = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Headline, _localization.GetText("OpponentNotFoundTitle")},
                    {PopupElements.Message, _localization.GetText("OpponentNotFoundDesc")},
                    {PopupElements.Option1, _localization.GetText("Ok")}
                };
                
                var userNotFoundDialog = MonoSingleton<PopupFactory>.Instance.Create(userNotFoundContent, PopupElements.Message | PopupElements.Headline | PopupElements.Option1);
                PopupRequest.Send(PopupPriority.VeryHigh, userNotFoundDialog, false);
                break;
            // Any other code is only logged; the user sees no popup.
            default:
                Debug.Log("Failed to create game sessions");
                break;
        }
    }

    public void ChallengeUser()
    {
        if (_gameSessionService != null && _opponentId != -1)
        {
            _gameSessionService.ChallengeUser(_opponentId, OnChallengeUserResponseReceived);
        }
    }
}
