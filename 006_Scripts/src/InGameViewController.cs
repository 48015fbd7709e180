/*
 * Runs one round of a quiz match. OnViewDidAppear loads the current round from the game manager
 * and either shows its questions one after another or launches the round's mini game. For each
 * question, the submitted answer is stored in the round, scored and cached; the correct answers
 * are then revealed and a continue button is enabled, and once the result is seen the next
 * question follows or the round ends. Ending a round, after the last question or on mini-game
 * over, updates the session state, caches and synchronizes it, and moves to another screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class InGameViewController : MonoBehaviour, IViewModel<BeerQuizRound>, IViewController
{
    [HideInInspector]
    public string CurrentRoundString = string.Empty;
    [HideInInspector]
    public string PointsString = string.Empty;
    [HideInInspector]
    public string CategoryTitle = "CategoryTitle";
    [HideInInspector]
    public string QuestionText = "QuestionText";
    private int _currentQuestionIndex;
    private QuestionViewController _currentQuestionViewController;
    private IGameManager<BeerQuizSession> _manager;
    private BeerQuizRound _model;
    /// <summary>
    /// The field is static, so every subscriber to NextQuestionClicked is shared across all
    /// instances of this view.
    /// </summary>
    private static Action _nextQuestionClicked;
    /// <summary>
    /// Holds the Hide coroutine of the view currently on screen, so the next view can be started
    /// before the old one is hidden.
    /// </summary>
    public IEnumerator _hideLast;
    private WaitForNextQuestionViewController _currentWaitViewController;

    public static event Action NextQuestionClicked
    {
        add { _nextQuestionClicked += value; }
        remove { _nextQuestionClicked -= value; }
    }

    [HideInInspector]
    public float CurrentTime;
    public float RoundTime = 10f;
    public GameObject WaitScreenPrefab;
    public GameObject QuestionViewPrefab;
    public GameObject ContinueButton;
    private ILocalization _localization;

    private MiniGameControllerBase _miniGameController;


    void Awake()
    {
        ContinueButton.SetActive(false);
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void OnViewDidAppear()
    {
        _manager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        // The round is taken from the manager's current session at its current round index;
        // assigning Model also sets CategoryTitle.
        Model = _manager.GameSession.Rounds[_manager.GameSession.CurrentRound];

        if (!Model.IsMiniGame)
        {
            StartCoroutine(ShowCurrentQuestion());
        }
        else
        {
            var miniGameLibrary = FindObjectOfType<MiniGameLibrary>();
            if (miniGameLibrary == null)
            {
                Debug.LogError("Could not find mini game library");
                return;
            }
            // The mini-game prefab is chosen by the round's category, and the controller's
            // GameOver event routes back to OnMiniGameOver.
            GameObject miniGame = Instantiate(miniGameLibrary.GetMiniGame(Model.Category));

            _miniGameController = miniGame.GetComponentInChildren<MiniGameControllerBase>();
            
            _miniGameController.GameOver += OnMiniGameOver;
            _miniGameController.IsRoundGame = true;
            MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.InMinigame);
        }
    }

    public void OnViewDidDisappear()
    {
    }


    /// <summary>
    /// Indexes the round's questions with _currentQuestionIndex, which starts at 0 and only grows
    /// in OnSeenResult.
    /// </summary>
    private BeerQuestion CurrentQuestion
    {
        get { return _model.Questions[_currentQuestionIndex]; }
    }

    public BeerQuizRound Model
    {
        get { return _model; }
        set
        {
            _model = value;
            CategoryTitle = _model.Category;
        }
    }

    private void OnMiniGameOver()
    {
        Debug.Log("INGAMEVIEWCONTROLLER: Points from minigame - " + Model.UsersPoints);
        HandleRoundOver();
        // As after a round's last question: a match that is not over changes screen now.
        if (!_manager.GameSession.IsOver)
            MonoSingleton<ScreenManager>.Instance.ChangeScreen(ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>().User.HasPremiumAccount ? UIScreen.FriendsPage : UIScreen.Interstitial);

        // Clean up
        _miniGameController.GameOver -= OnMiniGameOver;
    }

    /// <summary>
    /// Adds a wait screen behind the existing views and hooks its next-question click. It waits for
    /// the previous view's hide to finish, stores the wait screen's own Hide for later, and then
    /// plays its Show to the end.
    /// </summary>
    public IEnumerator ShowWaitScreen()
    {
        var currObj = Instantiate(WaitScreenPrefab);
        currObj.transform.SetParent(transform, false);
        currObj.transform.SetAsFirstSibling();
        _currentWaitViewController = currObj.GetComponent<WaitForNextQuestionViewController>();
        _currentWaitViewController.OnNextQuestionClicked += OnNextQuestionClicked;
        if (_hideLast != null)
            yield return StartCoroutine(_hideLast);
        _hideLast = _currentWaitViewController.Hide();
        yield return StartCoroutine(_currentWaitViewController.Show());
    }

    /// <summary>
    /// The new question view is placed as the first sibling, which in Unity UI draws it behind the
    /// views already there. It starts showing, and one frame later the previous view's Hide starts
    /// without being awaited, so the new question sits underneath while the old one hides.
    /// </summary>
    public IEnumerator ShowCurrentQuestion()
    {
        Debug.Log("Deactivating Continue Button");
        ContinueButton.SetActive(false);

        var currObj = Instantiate(QuestionViewPrefab);
        currObj.transform.SetParent(transform, false);
        currObj.transform.SetAsFirstSibling();
        _currentQuestionViewController = currObj.GetComponent<QuestionViewController>();
        _currentQuestionViewController.CategoryText = _localization.GetText(_model.Category);
        // The points shown are the round's running total, and the round label uses the zero-based
        // round index plus one.
        SetRoundPointsText(_model.UsersPoints);
        SetCurrentRoundText(_model.Index + 1);

        _currentQuestionViewController.Model = CurrentQuestion;
        _currentQuestionViewController.OnAnswerSubmitted += OnSubmit;
        _currentQuestionViewController.OnSeenResult += OnSeenResult;
        _currentQuestionViewController.CorrectAnswersShown += OnCorrectAnswersShown;

        StartCoroutine(_currentQuestionViewController.Show());

        yield return null;

        if (_hideLast != null)
            StartCoroutine(_hideLast);
        _hideLast = _currentQuestionViewController.Hide();
    }

    private void SetCurrentRoundText(int currentRound)
    {
        // The total of 6 is fixed text; for Index 2 the label reads "Round: 3/6" with the
        // localized word.
        CurrentRoundString = string.Format("{0}: {1}/6", _localization.GetText("Round"), currentRound);
    }

    private void SetRoundPointsText(int roundPoints)
    {
        PointsString = string.Format("{0}: {1}", _localization.GetText("Points"), roundPoints);
    }

    private void OnCorrectAnswersShown()
    {
        ContinueButton.SetActive(true);
    }

    /// <summary>
    /// Raises the static event for outside listeners before the next question is shown.
    /// </summary>
    private void OnNextQuestionClicked()
    {
        if (_nextQuestionClicked != null)
        {
            _nextQuestionClicked();
        }
        StartCoroutine(ShowCurrentQuestion());
    }

    /// <summary>
    /// Records the answer as text under the question's id; Dictionary.Add throws if that id is
    /// already present, so each question can be submitted only once. Points from comparing the
    /// answer with the question's answer mask are added to the round, and the session is cached
    /// before the correct answers are revealed.
    /// </summary>
    private void OnSubmit(BeerAnswerMask userAnswer)
    {
        if (_model.UsersAnswers == null)
        {
            _model.UsersAnswers = new Dictionary<string, string>();
        }
        _model.UsersAnswers.Add(_model.Questions[_currentQuestionIndex].Id.ToString(),
            BeerQuestionHelper.AnswerMaskToString(userAnswer));
        _model.UsersPoints += BeerQuestionHelper.GetPointsFromAnswers(_model.Questions[_currentQuestionIndex].AnswerMask,
            userAnswer);
        _model.UserHasPlayed = true;

        var sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        sessionManager.CacheSession(_manager.GameSession);
        StartCoroutine(_currentQuestionViewController.ShowCorrectAnswers());
    }

    public void OnSeenResult()
    {
        ContinueButton.SetActive(false);
        Evolution.EVODebug.GaltaRio.Logger.Debug(_model.ToString());
        Evolution.EVODebug.GaltaRio.Logger.Debug("CurrentQuestionIndex: " + _currentQuestionIndex);
        Evolution.EVODebug.GaltaRio.Logger.Debug("Questions.Lengt - 1 : " + (_model.Questions.Length - 1));
        // Example with 3 questions: after indexes 0 and 1 the index advances; after index 2 the
        // round is over.
        if (_currentQuestionIndex < _model.Questions.Length - 1)
        {
            _currentQuestionIndex += 1;
            StartCoroutine(ShowCurrentQuestion());
        }
        else
        {
            HandleRoundOver();
            BeerQuizSession session = _manager.GameSession;
            // A match that is not over changes screen at once, sending premium users to the
            // friends page and others to the interstitial. A finished match instead waits for the
            // synchronize callback in HandleRoundOver.
            if (!session.IsOver)
            {
                IUserAuthorization userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
                Evolution.Social.User user = userAuthorization.User;
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(user.HasPremiumAccount ? UIScreen.FriendsPage : UIScreen.Interstitial);
            }
        }
    }

    /// <summary>
    /// Updates the session state using the webservice's Unix time. An exception there is logged and
    /// swallowed, so the session is still cached and synchronized.
    /// </summary>
    private void HandleRoundOver()
    {
        BeerQuizSession session = _manager.GameSession;
        IWebserviceManager webservice = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>();
        try
        { 
        session.UpdateSessionState(webservice.GetUnixTime());
        }
        catch (Exception e)
        {
            Debug.LogError("Caught exception: " + e);
            Debug.LogError(e.StackTrace);
        }

        var sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        sessionManager.CacheSession(session);
        // The callback ignores the sync result and reads the session from the manager again; only
        // a match that is now over triggers the screen change here.
        sessionManager.Synchronize((bool _) =>
        {
            BeerQuizSession tempSession = _manager.GameSession;
            if (tempSession.IsOver)
            {
                IUserAuthorization userAuthorization = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
                Evolution.Social.User user = userAuthorization.User;
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(user.HasPremiumAccount ? UIScreen.FriendsPage : UIScreen.Interstitial);
            }
        });
    }
}
