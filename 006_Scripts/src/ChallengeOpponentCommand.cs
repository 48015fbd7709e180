/*
 * Challenges another user to a quiz session and reports the outcome. Execute shows a high-priority
 * loading popup and asks the session manager to challenge the user. The response callback closes
 * that popup. It then switches to the main menu on success or shows a one-button information popup
 * for each of the three failure codes, and it only logs any other code.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using QuizCore.Game;
using QuizCore.Webservice;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

class ChallengeOpponentCommand : ICommand
{
    private readonly IBeerQuizSessionManager _sessionManager;
    private readonly ILocalization _localization;
    
	/// <summary>
	/// Starts at -1 but the constructor always overwrites it, so Execute uses the id passed in.
	/// </summary>
	private int _userId = -1;
    private IPopup _popup;

    public ChallengeOpponentCommand(int userId)
	{
        _userId = userId;
        
        _sessionManager = ServiceContainer.Instance.GetService<IBeerQuizSessionManager>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
	}


    /// <summary>
    /// The loading popup is kept in _popup so the response callback can close it; a second Execute
    /// before the answer replaces that reference.
    /// </summary>
    public void Execute()
    {
        _popup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, _popup);

        _sessionManager.ChallengeUser(_userId, OnChallengeCallbackReceived);
    }


    private void OnChallengeCallbackReceived(ChallengeUserResponseCode code)
    {
        // Closed first, so it disappears for every response code, including the ones that are only
        // logged.
        _popup.Kill();

        switch (code)
        {
            case ChallengeUserResponseCode.Success:
                Debug.Log("Successfully started challenge");
                // On success the user is sent to the main menu rather than into the new session.
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.MainMenu);
                break;
            // The three failure popups differ only in their localization keys. Each passes a null
            // response callback, so dismissing them triggers nothing further.
            case ChallengeUserResponseCode.AlreadyOpenSession:
            {
                    var texts = new Dictionary<PopupElements, string>
                {
                    { PopupElements.Title, _localization.GetText("SessionAlreadyRunning") },
                    { PopupElements.Description, _localization.GetText("SessionAlreadyRunningDesc") },
                    { PopupElements.OkButton, _localization.GetText("Ok") }
                };

                    var popup = MonoSingleton<PopupFactory>.Instance.Create(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton, null);
                    PopupRequest.Send(PopupPriority.High, popup);
                }

                break;
            case ChallengeUserResponseCode.OpponentNotFound:
            {
                    var texts = new Dictionary<PopupElements, string>
                {
                    { PopupElements.Title, _localization.GetText("OpponentNotFoundTitle") },
                    { PopupElements.Description, _localization.GetText("OpponentNotFoundDesc") },
                    { PopupElements.OkButton, _localization.GetText("Ok") }
                };

                    var popup = MonoSingleton<PopupFactory>.Instance.Create(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton, null);
                    PopupRequest.Send(PopupPriority.High, popup);

                }
                break;
            case ChallengeUserResponseCode.Failed:
            {
                var texts = new Dictionary<PopupElements, string>
                {
                    { PopupElements.Title, _localization.GetText("SessionCreationFailedTitle") },
                    { PopupElements.Description, _localization.GetText("SessionCreationFailedDesc") },
                    { PopupElements.OkButton, _localization.GetText("Ok") }
                };

                    var popup = MonoSingleton<PopupFactory>.Instance.Create(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton, null);
                    PopupRequest.Send(PopupPriority.High, popup);
                }
                break;
            // Codes outside the handled ones show the user nothing, and the loading popup is
            // already gone.
            default:
                Debug.Log("Failed to create game sessions");
                break;
        }
    }
}
