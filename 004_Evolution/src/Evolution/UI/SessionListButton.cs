/*
 * Presents one multiplayer game session as a list entry. Assigning Model derives the display
 * fields once: opponent name, a localized status text with scores, an elapsed-time label, a status
 * icon and a score line. Localization is resolved in Awake, so Model must be set after Awake has
 * run, while the webservice is resolved lazily on first use. Clicking hands the session to the
 * session manager and then runs a command looked up by name.
 */
using System;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Multiplayer;
using Evolution.UI.Popup;
using Evolution.UI.ViewControllers;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using UnityEngine;
namespace Evolution.UI {
    public class SessionListButton<T> : MonoBehaviour, IViewModel<GameSession<T>> where T : IStateConverter {
        public Sprite DrawIcon;
        public Sprite GivenUpIcon;
        [HideInInspector] public string LastResponseTime;

        public Sprite LostIcon;
        [HideInInspector] public string OpponentName;

        public InstantiatePrefab PrefabInstantiator;

        public Sprite ReadyIcon;
        public Sprite RejectedIcon;
        [HideInInspector] public string Result;
        [HideInInspector] public string Status;
        [HideInInspector] public Sprite StatusIcon;
        public Sprite TimeOutIcon;
        public Sprite WaitingIcon;
        public Sprite WonIcon;
        private ILocalization _localization;
        private GameSession<T> _model;
        private IWebserviceManager _webservice;

        public GameSession<T> Model {
            get { return _model; }
            set {
                // Reassigning an equal session is skipped, so the derived fields are only rebuilt
                // when the session changes.
                if (_model != null && _model.Equals(value)) return;

                _model = value;
                OpponentName = _model.MyOpponentsName;
                Status =
                    GetStatusFriendlyName(_model.Status);
                LastResponseTime = GetTimeFriendlyString(
                    _model.LastResponseTime);
                StatusIcon = GetStatusIcon(_model.Status);

                // Own score first and the opponent's second, e.g. "12 - 9"; empty when the session
                // has no payload.
                Result = _model.PayLoad != null ? String.Format("{0} - {1}",
                    _model.PayLoad.GetFinalScore(false),
                    _model.PayLoad.GetFinalScore(true)) : "";
            }
        }

        /// <summary>
        /// Resolved from the service container on first access and cached in _webservice.
        /// </summary>
        private IWebserviceManager Webservice {
            get {
                return _webservice ??
                       (_webservice = ServiceContainer.Instance.GetService<IWebserviceManager>());
            }
        }

        private void Awake() {
            _localization = ServiceContainer.Instance.GetService<ILocalization>();
        }

        /// <summary>
        /// Maps a status to a localized label; turn and result states append the scores as
        /// (own-opponent), using 0 when there is no payload.
        /// </summary>
        protected string GetStatusFriendlyName(SessionStatus status) {
            switch (status) {
                case SessionStatus.Inactive:
                    return _localization.GetText("Unknown");
                case SessionStatus.TimedOut:
                    return _localization.GetText("TimeOut");
                case SessionStatus.Rejected:
                    return _localization.GetText("Rejected");
                case SessionStatus.WaitingForAgreement:
                    return _localization.GetText("WaitingForAgreement");
                case SessionStatus.WaitingForOpponentTurn:
                    return String.Format("{0} ({1}-{2})", 
                        _localization.GetText("WaitingForOpponentTurn"),
                        GetFinalScoreSave(), 
                        GetOpponentPoints());
                case SessionStatus.WaitingForUsersTurn:
                    return String.Format("{0} ({1}-{2})",
                        _localization.GetText("YourTurn"),
                        GetFinalScoreSave(),
                        GetOpponentPoints());
                case SessionStatus.SelfGaveUp:
                    return _localization.GetText("UserGaveUp");
                case SessionStatus.OpponentGaveUp:
                    // The localized OpponentGaveUp text is used as a format string with the
                    // opponent's name as {0}.
                    return
                        string.Format(_localization.GetText("OpponentGaveUp"),
                            _model.MyOpponentsName);
                case SessionStatus.Won:
                    return String.Format("{0} ({1}-{2})",
                        _localization.GetText("Won"),
                        GetFinalScoreSave(), GetFinalScoreSave(true));
                case SessionStatus.Lost:
                    return String.Format("{0} ({1}-{2})",
                        _localization.GetText("Lost"),
                        GetFinalScoreSave(), GetFinalScoreSave(true));
                case SessionStatus.Draw:
                    return String.Format("{0} ({1}-{2})",
                        _localization.GetText("Draw"),
                        GetFinalScoreSave(), GetFinalScoreSave(true));
                // Statuses not listed fall back to a fixed text that is not localized.
                default:
                    return "Unbekannt";
            }
        }

        /// <summary>
        /// Own score by default and the opponent's when opponent is true; 0 when the session
        /// carries no payload.
        /// </summary>
        private int GetFinalScoreSave(Boolean opponent = false)
        {
            return Model.PayLoad != null ? Model.PayLoad.GetFinalScore(opponent) : 0;
            
        }
            
        /// <summary>
        /// Measures the time elapsed since the timestamp against the webservice's normalized time,
        /// in seconds. Under 24 hours it shows truncated hours, e.g. 7200 s gives "2 h"; otherwise
        /// it shows truncated days, e.g. 90000 s (25 h) gives "1 d". A timestamp in the future
        /// gives a negative span, which lands in the hours branch.
        /// </summary>
        protected string GetTimeFriendlyString(int unixTimestamp) {
            var ts = TimeSpan.FromSeconds(Webservice.GetNormalizedTime() - unixTimestamp);

            if (ts.TotalHours < 24) return String.Format("{0} h", (int)ts.TotalHours);
            return String.Format("{0} d", (int)ts.TotalDays);
        }

        /// <summary>
        /// Inactive has no icon and yields null; any status not listed throws, and that exception
        /// propagates out of the Model setter.
        /// </summary>
        protected Sprite GetStatusIcon(SessionStatus status) {
            switch (status) {
                case SessionStatus.Inactive:
                    return null;
                case SessionStatus.TimedOut:
                    return TimeOutIcon;
                case SessionStatus.Rejected:
                    return RejectedIcon;
                case SessionStatus.WaitingForAgreement:
                case SessionStatus.WaitingForOpponentTurn:
                    return WaitingIcon;
                case SessionStatus.WaitingForUsersTurn:
                    return ReadyIcon;
                case SessionStatus.SelfGaveUp:
                case SessionStatus.OpponentGaveUp:
                    return GivenUpIcon;
                case SessionStatus.Won:
                    return WonIcon;
                case SessionStatus.Lost:
                    return LostIcon;
                case SessionStatus.Draw:
                    return DrawIcon;

                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        /// <summary>
        /// Returns the same value as GetFinalScoreSave(true).
        /// </summary>
        private int GetOpponentPoints()
        {
            return Model.PayLoad != null ? Model.PayLoad.GetFinalScore(true) : 0;
        }

        /// <summary>
        /// The session manager's current session is set first, so it already holds the clicked
        /// session when the named command runs.
        /// </summary>
        public virtual void OnClick() {
            var sessionManager = ServiceContainer.Instance.GetService<IGameSessionManager<T>>();
            sessionManager.GameSession = _model;

            ServiceContainer.Instance.GetService<ICommand>("SessionListButtonClickedCommand").Invoke();
        }
    }
}
