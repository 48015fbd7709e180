/*
 * Shows one quiz session in the session list and opens it on click. Assigning Model copies the
 * opponent name, status text, elapsed time, status icon, score and unread-message count into
 * public fields. It also instantiates the opponent's avatar from its inventory JSON. The status
 * text is rebuilt when the localization service reports a language change; that subscription is
 * made in Awake and released in OnDestroy. OnClick makes this session the game manager's current
 * session and switches to the in-game screen.
 */
using System;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using QuizCore.CharacterCreator;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

/// <summary>
///     Presents a button for an item in the session list that navigates the user to the actual session on press
///     Bindable Properties for:
///     Status
///     LastResponseTime
///     Result
///     StatusIcon
///     OpponentName
/// </summary>
public class SessionListButton : MonoBehaviour, IViewModel<BeerQuizSession>
{
    /// <summary>
    ///     The opponents avatar.
    /// </summary>
    public InstantiatePrefab PrefabInstantiator;

    /// <summary>
    /// GetStatusIcon chooses among these per session status: both waiting statuses share one icon,
    /// and both give-up statuses share another.
    /// </summary>
    public Sprite ReadyIcon;
    public Sprite WaitingIcon;
    public Sprite WonIcon;
    public Sprite LostIcon;
    public Sprite DrawIcon;
    public Sprite RejectedIcon;
    public Sprite TimeOutIcon;
    public Sprite GivenUpIcon;

    [HideInInspector]
    public string OpponentName;
    [HideInInspector]
    public string Status;
    [HideInInspector]
    public string LastResponseTime;
    [HideInInspector]
    public string Result;
    /// <summary>
    /// These defaults are replaced on the first Model assignment.
    /// </summary>
    [HideInInspector]
    public string NewMessagesCount = "1";
    [HideInInspector]
    public bool ShowNewMessagesIcon = true;
    [HideInInspector]
    public Sprite StatusIcon;

    private BeerQuizSession _model;
    private IWebserviceManager _webservice;
    private ILocalization _localization;

    public BeerQuizSession Model
    {
        get { return _model; }
        set
        {
            // Assigning a session equal to the current one skips the refresh, so the avatar is not
            // instantiated again.
            if (_model != null && _model.Equals(value))
            {
                return;
            }

            _model = value;
            OpponentName = _model.MyOpponentsName;
            Status = GetStatusFriendlyName(_model.Status);
            LastResponseTime = GetTimeFriendlyString(_model.LastResponseTime);
            StatusIcon = GetStatusIcon(_model.Status);
            // The user's score comes first and the opponent's second, for example "12 - 9";
            // GetFinalScore(false) is the value ScoreViewController uses as the user's points.
            Result = string.Format("{0} - {1}", _model.GetFinalScore(false), _model.GetFinalScore(true));
            NewMessagesCount = _model.NewMessagesCount.ToString();
            ShowNewMessagesIcon = _model.NewMessagesCount > 0;

            if (PrefabInstantiator == null)
            {
                Debug.Log("NULL");
            }
            GameObject opponentAvatar = PrefabInstantiator.Execute(true, true);

            // The avatar is initialized only when the instantiated object carries a
            // CharacterViewController.
            var viewController = opponentAvatar.GetComponent<CharacterViewController>();
            if (viewController != null)
            {
                viewController.Init(ItemInventory.GetInventoryFromJson(_model.OpponentsAvatarJson));
            }
        }
    }

    private IWebserviceManager Webservice
    {
        // Looked up on first use and cached afterwards.
        get { return _webservice ?? (_webservice = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>()); }
    }

    private void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        // Only the status text depends on the language; the other fields keep their values.
        Status = GetStatusFriendlyName(_model.Status);
    }

    /// <summary>
    /// In-progress statuses show the user's score against opponent points counted only for rounds
    /// the user has played, while finished matches show both final scores. OpponentGaveUp uses the
    /// localized text itself as the format string, with the opponent's name in placeholder 0. An
    /// unlisted status returns a fixed fallback string, not a localized text.
    /// </summary>
    protected string GetStatusFriendlyName(BeerQuizSessionStatus status)
    {
        switch (status)
        {
            case BeerQuizSessionStatus.Unknown:
                return _localization.GetText("Unknown");
            case BeerQuizSessionStatus.TimeOut:
                return _localization.GetText("TimeOut");
            case BeerQuizSessionStatus.Rejected:
                return _localization.GetText("Rejected");
            case BeerQuizSessionStatus.WaitingForAgreement:
                return _localization.GetText("WaitingForAgreement");
            case BeerQuizSessionStatus.WaitingForOpponentTurn:
                return string.Format("{0} ({1}-{2})", _localization.GetText("WaitingForOpponentTurn"),
                                     Model.GetFinalScore(false), GetOpponentPoints());
            case BeerQuizSessionStatus.YourTurn:
                return
                    string.Format("{0} ({1}-{2})", _localization.GetText("YourTurn"), Model.GetFinalScore(false),
                                  GetOpponentPoints());
            case BeerQuizSessionStatus.UserGaveUp:
                return _localization.GetText("UserGaveUp");
            case BeerQuizSessionStatus.OpponentGaveUp:
                return string.Format(_localization.GetText("OpponentGaveUp"), _model.MyOpponentsName);
            case BeerQuizSessionStatus.Won:
                return string.Format("{0} ({1}-{2})", _localization.GetText("Won"), Model.GetFinalScore(false),
                                     Model.GetFinalScore(true));
            case BeerQuizSessionStatus.Lost:
                return string.Format("{0} ({1}-{2})", _localization.GetText("Lost"), Model.GetFinalScore(false),
                                     Model.GetFinalScore(true));
            case BeerQuizSessionStatus.Draw:
                return
                    string.Format("{0} ({1}-{2})", _localization.GetText("Draw"), Model.GetFinalScore(false),
                                  Model.GetFinalScore(true));
            default:
                return "Unbekannt";
        }
    }

    protected string GetTimeFriendlyString(int unixTimestamp)
    {
        // Elapsed seconds since the last response, measured against the webservice's normalized
        // time. Under 24 hours it shows truncated whole hours: 7,200 s gives "2 h". From 24 hours
        // on it shows whole days: 90,000 s is 25 h and gives "1 d".
        TimeSpan span = TimeSpan.FromSeconds(Webservice.GetNormalizedTime() - unixTimestamp);
        if (span.TotalHours < 24)
        {
            return string.Format("{0} h", (int)span.TotalHours);
        }
        return string.Format("{0} d", (int)span.TotalDays);
    }

    /// <summary>
    /// Unknown has no icon, and a value outside the listed statuses throws, whereas
    /// GetStatusFriendlyName falls back to a text.
    /// </summary>
    protected Sprite GetStatusIcon(BeerQuizSessionStatus status)
    {
        switch (status)
        {
            case BeerQuizSessionStatus.Unknown:
                return null;
            case BeerQuizSessionStatus.TimeOut:
                return TimeOutIcon;
            case BeerQuizSessionStatus.Rejected:
                return RejectedIcon;
            case BeerQuizSessionStatus.WaitingForAgreement:
            case BeerQuizSessionStatus.WaitingForOpponentTurn:
                return WaitingIcon;
            case BeerQuizSessionStatus.YourTurn:
                return ReadyIcon;
            case BeerQuizSessionStatus.UserGaveUp:
            case BeerQuizSessionStatus.OpponentGaveUp:
                return GivenUpIcon;
            case BeerQuizSessionStatus.Won:
                return WonIcon;
            case BeerQuizSessionStatus.Lost:
                return LostIcon;
            case BeerQuizSessionStatus.Draw:
                return DrawIcon;
            default:
                throw new ArgumentOutOfRangeException("status");
        }
    }

    private int GetOpponentPoints()
    {
        int points = 0;
        // A round counts once the user has played it or has answers for it, and null rounds are
        // skipped; Rounds itself must not be null here.
        foreach (BeerQuizRound round in Model.Rounds)
        {
            if (round == null)
            {
                continue;
            }

            if (round.UserHasPlayed || round.UsersAnswers != null)
            {
                points += round.OpponentsPoints;
            }
        }
        return points;
    }

    /// <summary>
    ///     Navigate to session
    /// </summary>
    public virtual void OnClick()
    {
        IGameManager<BeerQuizSession> gameManager =
            ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        // The session is handed to the game manager before the screen changes.
        gameManager.GameSession = _model;
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.InGame, false);
    }

    private void OnDestroy()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
    }
}
