/*
 * Starts a match against a random opponent on click. A high-priority loading popup is shown,
 * ChallengeRandomUser is called, and its response closes that popup. Success moves to the main
 * menu, and SessionAlreadyRunning shows an explanatory popup.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice.Enums;
using QuizCore.Game;
using UnityEngine;

public class PlayAgainstRandomPlayerBehaviour : MonoBehaviour, IClickable
{
    private IPopup _loadingPopup;
    private ILocalization _localization;
    private IBeerQuizSessionManager _sessionManager;

    /// <summary>
    /// Both services come from the shared service container and must be registered before this
    /// object wakes.
    /// </summary>
    private void Awake()
    {
        _sessionManager = Singleton<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void OnClick()
    {
        // Stored in a field because the response handler closes it; that handler assumes OnClick
        // ran first.
        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("LookingForPlayer"));
        PopupRequest.Send(PopupPriority.High, _loadingPopup, false);
        _sessionManager.ChallengeRandomUser(OnChallengeResponseReceived);
    }

    private void OnChallengeResponseReceived(ChallengeUserResponseCode responseCode)
    {
        _loadingPopup.Kill(null);
        switch (responseCode)
        {
            // None and OpponentNotFound end silently: the loading popup is gone and nothing else
            // is shown.
            case ChallengeUserResponseCode.None:
                break;
            case ChallengeUserResponseCode.Success:
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.MainMenu);
                break;
            case ChallengeUserResponseCode.SessionAlreadyRunning:
            {
                var popupModel = new System.Collections.Generic.Dictionary<PopupElements, string>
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
                break;
            // Any code not listed above throws ArgumentOutOfRangeException, after the loading
            // popup has already been closed.
            default:
                throw new System.ArgumentOutOfRangeException("responseCode");
        }
    }
}
