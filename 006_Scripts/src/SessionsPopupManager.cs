/*
 * Turns session manager events into popups: an incoming challenge becomes a yes/no popup, and each
 * session reported as over gets a match result popup. Awake subscribes to the current session
 * manager and OnDestroy unsubscribes. Update compares that manager with the one the service
 * locator now returns and subscribes again when it has been replaced. A challenge id stays in a
 * pending list from the moment its popup is shown until the manager confirms the reply, which
 * keeps to one popup per challenge.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;

/// <summary>
///     Receives updated session list through callbacks from session manager
///     Builds and displays popups
/// </summary>
public class SessionsPopupManager : MonoBehaviour
{
    public GameObject MatchResultPopup;
    private IBeerQuizSessionManager _sessionManager;
    private ILocalization _localization;
    /// <summary>
    /// Ids of challenges whose popup is open or whose reply is still being sent.
    /// </summary>
    private readonly List<int> _sessionsWaitingForReply = new List<int>();

    private void Awake()
    {
        _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        if (_sessionManager == null)
        {
            GaltaRio.Logger.Error("Unable to get SessionManager. Did you forget to initialize it?");
            // Without a manager, nothing is subscribed and _localization stays unset.
            return;
        }

        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

        //register to receive updated session list
        _sessionManager.ChallengeReceived += OnNewChallengeReceived;
        _sessionManager.SessionsOver += OnSessionsOver;
    }

    /// <summary>
    /// A log-out or a reconnect builds new services (Preloader.Reinitialize): the popups follow the
    /// new session manager.
    /// </summary>
    private void Update()
    {
        // Runs every frame. Unsubscribing from the old manager before calling Awake keeps the old
        // and new managers from both driving popups.
        if (_sessionManager != null && _sessionManager != ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>())
        {
            OnDestroy();
            Awake();
        }
    }

    private void OnSessionsOver(List<int> sessions)
    {
        foreach (int sessionId in sessions)
        {
            // Each ended session id is looked up in the manager and gets its own result popup.
            var command = new ShowResultCommand(_sessionManager.GetGameSession(sessionId), MatchResultPopup);
            command.Execute();
        }
    }

    private void OnNewChallengeReceived(BeerQuizSession newSession)
    {
        // A repeated challenge for a pending id shows no second popup.
        if (_sessionsWaitingForReply.Contains(newSession.Id))
        {
            return;
        }

        _sessionsWaitingForReply.Add(newSession.Id);

        //build and show popup
        var elements = new Dictionary<PopupElements, string>
        {
            {PopupElements.Title, _localization.GetText("NewChallengeTitle")},
            {
                PopupElements.Text,
                string.Format(_localization.GetText("NewChallengeReceivedDesc"),
                              newSession.MyOpponentsName)
            },
            {PopupElements.ButtonDeny, _localization.GetText("No")},
            {PopupElements.ButtonAccept, _localization.GetText("Yes")}
        };

        // The OR-ed flags list which elements the popup shows; the callback passes on the session
        // id together with the pressed button.
        IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(elements,
                                                                   PopupElements.Title |
                                                                   PopupElements.Text |
                                                                   PopupElements.ButtonDeny |
                                                                   PopupElements.ButtonAccept,
                                                                   (reply) =>
                                                                   OnNewChallengeReplyReceived(reply, newSession.Id));

        PopupRequest.Send(PopupPriority.High, popup, false);
    }

    private void OnNewChallengeReplyReceived(PopupElements reply, int id)
    {
        switch (reply)
        {
            case PopupElements.ButtonAccept:
                // The id leaves the pending list only in the manager's completion callback. A
                // reply other than accept or deny leaves it pending, so that challenge gets no
                // further popup.
                _sessionManager.RespondToRequest(id, true, () => _sessionsWaitingForReply.Remove(id));
                break;
            case PopupElements.ButtonDeny:
                _sessionManager.RespondToRequest(id, false, () => _sessionsWaitingForReply.Remove(id));
                break;
        }
    }

    private void OnDestroy()
    {
        _sessionManager.ChallengeReceived -= OnNewChallengeReceived;
        _sessionManager.SessionsOver -= OnSessionsOver;
    }
}
