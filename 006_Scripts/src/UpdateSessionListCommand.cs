/*
 * Refreshes the session list through the session manager while a Synchronizing loading popup is
 * shown. Awake must have resolved the services first. Execute does nothing while a sync is already
 * running, and the popup closes whatever the refresh reports.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using QuizCore.Game;
using QuizCore.Webservice;
using UnityEngine;

public class UpdateSessionListCommand : MonoBehaviour, ICommand
{
    private ILocalization _localization;
    private IBeerQuizSessionManager _sessionManager;
	
    void Awake()
    {
        _sessionManager = ServiceContainer.Instance.GetService<IBeerQuizSessionManager>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
    }

    public void Execute()
	{
        if (_sessionManager.IsSynchronizing)
            return;

        var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("Synchronizing"));
        PopupRequest.Send(PopupPriority.High, loadingPopup);

        _sessionManager.DoRefresh(delegate(bool succeeded)
        {
            loadingPopup.Kill();
        });
	}
}
