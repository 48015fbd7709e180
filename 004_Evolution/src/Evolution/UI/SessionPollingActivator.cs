/*
 * Start resolves the session manager, localization and webservice manager, and listens for lost
 * connections. It then runs a first synchronization. DoSynchronize raises a loading popup and
 * calls Synchronize; the _isSynchronizing flag turns further calls into no-ops until the callback
 * clears it and closes the popup. Each time the app regains focus, another sync runs, unless a
 * connection-loss event has been seen.
 */
using Evolution.Common;
using Evolution.Multiplayer;
using Evolution.UI.Popup;
using Evolution.Webservice;

namespace Evolution.UI
{
    /// <summary>
    /// Shows a loading popup while sessions sync, once at start and again whenever focus
    /// returns, unless the connection was lost.
    /// </summary>
    public class SessionPollingActivator<T> : UnityEngine.MonoBehaviour where T : IStateConverter
    {
        private bool _connectionLost;
        private bool _isSynchronizing;
        private ILocalization _localization;
        private IGameSessionManager<T> _sessionManager;

        private IWebserviceManager _webserviceManager;

        private void Start()
        {
            _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameSessionManager<T>>();
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            _webserviceManager = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>();
            // This subscription is removed in OnDestroy.
            _webserviceManager.Connection.ConnectionLost += OnConnectionLost;

            if (_sessionManager == null)
            {
                EVODebug.GaltaRio.Logger.Error("Unable to get the session manager. Did you forget to initialize it?");
            }
            DoSynchronize();
        }

        private void OnConnectionLost()
        {
            _connectionLost = true;
        }

        private void DoSynchronize()
        {
            // Stops focus changes that arrive during a sync from stacking popups and requests.
            if (_isSynchronizing)
                return;

            IPopup popup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("Synchronizing"));
            PopupRequest.Send(PopupPriority.Normal, popup,false);

            // Set before Synchronize is called, so the guard holds even if the callback runs
            // later.
            _isSynchronizing = true;
            _sessionManager.Synchronize(succeeded => 
            {
                // The popup is closed whether or not the sync succeeded.
                popup.Kill(null);
                _isSynchronizing = false;
                UnityEngine.Debug.Log("Synchronized: " + succeeded);
            });
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Once ConnectionLost has fired, regaining focus no longer starts a sync.
            if(hasFocus && !_connectionLost)
            {                
                DoSynchronize();
                ResetNotificationBadge();
            }
        }

        private void ResetNotificationBadge()
        {
        }

        private void OnDestroy()
        {
            _webserviceManager.Connection.ConnectionLost -= OnConnectionLost;
        }
    }
}
