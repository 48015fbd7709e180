/*
 * Synchronizes the player's sessions behind a loading popup when the component starts, and again
 * each time the app regains focus unless the webservice connection has been reported lost.
 * DoSynchronize skips the call while a synchronization is already running.
 */
using Assets.Scripts;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.UI.Popup;
using QuizCore.Game;
using Evolution.Webservice;
using UnityEngine;

public class SessionPollingActivator : MonoBehaviour
{
    private bool _connectionLost;
    private ILocalization _localization;
    private IBeerQuizSessionManager _sessionManager;
    private IWebserviceManager _webserviceManager;

    private void Start()
    {
        _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _webserviceManager = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>();
        // Subscribed before the null check, so a component that destroys itself below still
        // unsubscribes in OnDestroy.
        _webserviceManager.Connection.ConnectionLost += OnConnectionLost;
        if (_sessionManager == null)
        {
            GaltaRio.Logger.Error("Unable to get the session manager. Did you forget to initialize it?");
            Destroy(this);
            return;
        }

        DoSynchronize();
    }

    private void OnConnectionLost()
    {
        // Nothing in this class resets the flag, so after a lost connection, regaining focus no
        // longer triggers synchronization for this component.
        _connectionLost = true;
    }

    private void DoSynchronize()
    {
        if (_sessionManager.IsSynchronizing)
            return;

        var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("Synchronizing"));
        PopupRequest.Send(PopupPriority.HIGH, loadingPopup);
        // The popup is closed whether or not the sync succeeded.
        _sessionManager.Synchronize(succeeded => loadingPopup.Kill());
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && _connectionLost == false)
        {
            DoSynchronize();
            ResetNotificationBadge();
        }
    }

    void ResetNotificationBadge()
    {
    }

    private void OnDestroy()
    {
        _webserviceManager.Connection.ConnectionLost -= OnConnectionLost;
    }
}
