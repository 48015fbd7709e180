/*
 * Refreshes the game session list. Invoke resolves the session manager and the localization from
 * the service container and queues a localized loading popup. It then asks the manager to refresh
 * and kills the popup in the callback, whether the refresh succeeded or not.
 */
using Evolution.Common;
using Evolution.Multiplayer;
using Evolution.UI.Popup;
using Evolution.UI.ViewControllers;

namespace Evolution.UI
{
    public class UpdateSessionListCommand<T> : ICommand where T : IStateConverter
    {
        private ILocalization _localization;
        private IGameSessionManager<T> _sessionManager;

        public void Invoke(object args = null)
        {
            // Services are resolved on each Invoke instead of at construction.
            _sessionManager = ServiceContainer.Instance.GetService<IGameSessionManager<T>>();
            _localization = ServiceContainer.Instance.GetService<ILocalization>();
            var loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("Synchronizing"));
            PopupRequest.Send(PopupPriority.Normal, loadingPopup);
            _sessionManager.DoRefresh(succeeded => loadingPopup.Kill());
        }
    }
}
