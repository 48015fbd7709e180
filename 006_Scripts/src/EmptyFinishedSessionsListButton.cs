/*
 * Clears finished matches from the session list after the player confirms in a yes/no popup. On
 * yes, a loading popup is shown and the webservice manager's normalized time is stored under
 * "EmptiedSessionList". After that store reports back, every session whose IsOver is true is
 * removed through the session manager and the loading popup is closed. Any answer other than yes
 * does nothing.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Webservice.Interfaces;
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;
using PopupRequest = Evolution.UI.Popup.PopupRequest;
using WebserviceLocator = Evolution.Webservice.WebserviceLocator;

public class EmptyFinishedSessionsListButton : MonoBehaviour, IClickable
{
    private ILocalization _localization;

    private void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void OnClick()
    {
        var popup = MonoSingleton<PopupFactory>.Instance.Create(new System.Collections.Generic.Dictionary<PopupElements, string>()
                                                                {
                                                                    {PopupElements.TITLE, _localization.GetText("EmptySessionListTitle")},
                                                                    {PopupElements.DESCRIPTION, _localization.GetText("EmptySessionListDesc")},
                                                                    {PopupElements.NOBUTTON, _localization.GetText("No")},
                                                                    {PopupElements.YESBUTTON, _localization.GetText("Yes")},
                                                                }, PopupElements.TITLE | PopupElements.DESCRIPTION | PopupElements.YESBUTTON | PopupElements.NOBUTTON, OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.HIGH, popup);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        if (response != PopupElements.YESBUTTON)
            return;

        var keyValueService = ServiceLocator<WebserviceLocator>.Instance.GetService<IKeyValueService>();
        var webserviceManager = ServiceLocator<ServiceContainer>.Instance.GetService<Evolution.Webservice.IWebserviceManager>();
        var sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        // Shown while the save and removal run; killed after removal.
        var loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.HIGH, loadingPopup);


        // Removal runs inside this store's callback, so it happens only after the store reports
        // back. The callback's argument is not used.
        keyValueService.SetValue("EmptiedSessionList", webserviceManager.GetNormalizedTime().ToString(), "PLAYERPREFS", true, s =>
        {
            // Entries are key/value pairs whose Value is the session, and only ended sessions are
            // picked.
            var entriesToRemove = sessionManager.GameSessions.FindAll(session => session.Value.IsOver);
            if (entriesToRemove == null)
                return;


            // RemoveSessions takes the sessions themselves, so the values are copied out of the
            // pairs.
            var sessionsToRemove = new System.Collections.Generic.List<BeerQuizSession>();
            foreach (var entry in entriesToRemove)
                sessionsToRemove.Add(entry.Value);

            sessionManager.RemoveSessions(sessionsToRemove);
            loadingPopup.Kill();
        });
    }
}
