/*
 * Lets the player give up the current match. The button is visible only while the shown session is
 * not over, and clicking it asks for confirmation in a popup. On yes, a loading popup appears, the
 * session is marked as given up locally and flagged dirty with the game manager, and the session
 * manager is asked to forfeit it. When the forfeit completes, the button is hidden and the loading
 * popup is closed. The session id follows SessionChanged, so the forfeit applies to whichever
 * session is shown.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;

public class ForfeitGameButtonBehaviour : MonoBehaviour, IClickable
{
    private IGameManager<BeerQuizSession> _gameManager;
    private ILocalization _localization;
    private int _sessionId;
    private IBeerQuizSessionManager _sessionManager;

    public void OnClick()
    {
        GiveUp();
    }

    private void Awake()
    {
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        
        // Subscribed in Awake and removed in OnDestroy, so the hidden button still follows session
        // changes and reappears for an unfinished session.
        _gameManager.SessionChanged += OnGameSessionChanged;
        _sessionId = _gameManager.GameSession.Id;
        gameObject.SetActive(!_gameManager.GameSession.IsOver);
    }

    private void OnGameSessionChanged(BeerQuizSession beerQuizSession)
    {
        _sessionId = beerQuizSession.Id;
        gameObject.SetActive(!beerQuizSession.IsOver);
    }

    private void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;
    }

    private void GiveUp()
    {
        var popup = MonoSingleton<PopupFactory>.Instance.Create(new System.Collections.Generic.Dictionary<PopupElements, string>()
                                                                {
                                                                    {PopupElements.TITLE, _localization.GetText("ForfeitMatchTitle")},
                                                                    {PopupElements.DESCRIPTION, _localization.GetText("ForfeitMatchDesc")},
                                                                    {PopupElements.NOBUTTON, _localization.GetText("No")},
                                                                    {PopupElements.YESBUTTON, _localization.GetText("Yes")},
                                                                }, PopupElements.TITLE | PopupElements.DESCRIPTION | PopupElements.YESBUTTON | PopupElements.NOBUTTON, OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.HIGH, popup);
    }

    private void OnPopupResponseReceived(PopupElements popupElements)
    {
        if (popupElements != PopupElements.YESBUTTON)
            return;

        var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.HIGH, loadingPopup);
        
        // Looked up by id from the session manager rather than taken from the game manager.
        var gameSession = _sessionManager.GetGameSession(_sessionId);
        gameSession.UserHasGivenUp = true;
        gameSession.Status = QuizCore.Enums.BeerQuizSessionStatus.UserHasGivenUp;
        // The local flags and the dirty mark are set before ForfeitMatch is called, not in its
        // callback.
        _gameManager.SetDirty(gameSession);

        _sessionManager.ForfeitMatch(_sessionId, () =>
                                                {
                                                    gameObject.SetActive(false);
                                                    loadingPopup.Kill();
                                                });
    }
}
