/*
 * Runs one quiz question on screen. Setting Model builds the content view, fills the answer views
 * and marks which answers the opponent picked in the current round. Show shuffles the answers and
 * starts Timer two seconds later. Timer forces a submit when time runs out, and clicking an answer
 * also submits at once; SubmitAnswer raises OnAnswerSubmitted only once. ShowCorrectAnswers, when
 * called, reveals the result, removes the toggles and sets _submittedresult, which ends Timer and
 * lets SeenResult fire OnSeenResult. TimeBar reads progress back through IProgress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class QuestionViewController : MonoBehaviour, IViewModel<BeerQuestion>, IProgress
{
    /// <summary>
    /// Static, so QuestionOver subscribers hear the end of every instance's question, not just one
    /// view's.
    /// </summary>
    private static Action _questionOver;
    private Action _correctAnswersShown;
    public Transform AnswerContainer;

    public UIPlaySound CorrectSound;
    public UIPlaySound FalseSound;

    public GameObject InteractiveBackgroundPrefab;

    public bool PauseTime;
    public UIPlaySoundStandalone TickingSound;
    public TimeBarViewController TimeBar;

    public Transform ContentContainer;

    public QuestionContentFactory ContentFactory;

    private QuestionContentView _questionContentView;
    public List<AnswerView> AnswerViews;

    [HideInInspector] public string QuestionText = "QuestionText";

    public GameObject QuestionView;

    public GameObject SubmitButton;

    private BeerQuestion _model;

    private Action<BeerAnswerMask> _onAnswerSubmitted;

    private Action _onSeenResult;

    private bool _submittedresult;

    [HideInInspector] public string CategoryText = "Category";

    /// <summary>
    /// GetProgress divides elapsed seconds by this; with 20, an elapsed 10 s gives 0.5.
    /// </summary>
    [HideInInspector] public float AnswerTime = 20f; // duration round time

    private GameObject _bgController;
    /// <summary>
    /// Elapsed seconds, written by Timer and read by GetProgress; starting just above zero keeps
    /// progress slightly positive before the clock runs.
    /// </summary>
    private float _currentTime = 0.01f;

    /// <summary>
    /// Latches after the first submission, so further clicks or the timeout cannot raise
    /// OnAnswerSubmitted again.
    /// </summary>
    private bool _buttonClicked;

    public event Action CorrectAnswersShown
    {
        add { _correctAnswersShown += value; }
        remove { _correctAnswersShown -= value; }
    }

    public static event Action QuestionOver
    {
        add { _questionOver += value; }
        remove { _questionOver -= value; }
    }

    public event Action<BeerAnswerMask> OnAnswerSubmitted
    {
        add { _onAnswerSubmitted += value; }
        remove { _onAnswerSubmitted -= value; }
    }

    public event Action OnSeenResult
    {
        add { _onSeenResult += value; }
        remove { _onSeenResult -= value; }
    }

    public BeerQuestion Model
    {
        get { return _model; }
        // Needs ContentFactory, the game manager service and a current round. Opponent answers are
        // looked up by the question id as a string, and they stay None when the round is missing
        // or the opponent has not played. Each time Model is set, another Clicked handler is added
        // to every answer view.
        set
        {
            _model = value;
            QuestionText = _model.Text;

            var content = ContentFactory.Get(_model);
            content.transform.SetParent(ContentContainer, false);
            _questionContentView = content.GetComponent<QuestionContentView>();

            var game = Singleton<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
            var gameSession = game.GameSession;
            var round = game.GameSession.Rounds[gameSession.CurrentRound];

            var opponentAnswers = BeerAnswerMask.None;
            if (round != null && round.OpponentHasPlayed)
            {
                opponentAnswers = BeerQuestionHelper.StringToAnswerMask(round.OpponentsAnswers[_model.Id.ToString()]);
            }

            foreach (var answerView in AnswerViews)
            {
                answerView.AnswerText = _model.Answers[answerView.AnswerIndex];
                // Each view's AnswerIndex is tested as a flag against the opponent's mask.
                answerView.IsSelectedByOpponent = opponentAnswers.HasFlag(answerView.AnswerIndex);
                answerView.OpponentName = gameSession.MyOpponentsName;
                answerView.Clicked += OnAnswerClicked;
            }
        }
    }

    /// <summary>
    /// Any click submits straight away with force, using whatever toggles are on at that moment.
    /// </summary>
    private void OnAnswerClicked(BeerAnswerMask index)
    {
        SubmitAnswer(true);
    }

    public float GetProgress()
    {
        // Clamped to 1 so the bar cannot run past full; for example, 25 s elapsed of 20 still
        // gives 1.
        return Math.Min(1, _currentTime / AnswerTime);
    }

    /// <summary>
    /// Without force, nothing happens until at least one toggle is on. With force, an empty mask
    /// (None) may be submitted. The answer is read from the toggles again when the handler is
    /// called.
    /// </summary>
    public void SubmitAnswer(bool force = false)
    {
        if (_buttonClicked)
        {
            return;
        }

        if (GetUserAnswer() != BeerAnswerMask.None || force)
        {
            _buttonClicked = true;
            SubmitButton.SetActive(false);

            var handler = _onAnswerSubmitted;
            if (handler != null)
            {
                handler(GetUserAnswer());
            }
        }
    }

    /// <summary>
    /// Ignored until ShowCorrectAnswers has set _submittedresult; the content view is marked over
    /// only after the handlers have run.
    /// </summary>
    public void SeenResult()
    {
        if (!_submittedresult)
        {
            return;
        }

        var seenResult = _onSeenResult;
        if (seenResult != null)
        {
            seenResult();
        }

        _questionContentView.QuestionOver = true;
    }

    /// <summary>
    /// ORs together the AnswerIndex of every view whose Toggle is on; for example, views holding
    /// flags 1 and 4 give 5. It needs the Toggle components, so it cannot run after LockAnswerViews
    /// has removed them.
    /// </summary>
    private BeerAnswerMask GetUserAnswer()
    {
        var result = BeerAnswerMask.None;
        foreach (var answerView in AnswerViews)
        {
            if (answerView.GetComponent<Toggle>().isOn)
            {
                result |= answerView.AnswerIndex;
            }
        }
        return result;
    }

    /// <summary>
    /// The clock uses real time since startup, so Time.timeScale does not slow it. The loop runs
    /// until the result has been shown or the time is up.
    /// </summary>
    private IEnumerator Timer()
    {
        TickingSound.Play();
        float startTime = Time.realtimeSinceStartup;
        while (!_submittedresult)
        {
            while (PauseTime)
            {
                // Pausing moves the start along, so time spent paused is not counted and the
                // elapsed time goes on from where it stood.
                startTime = Time.realtimeSinceStartup - _currentTime;
                yield return null;
            }

            // Time is up: submit with force, whatever is selected, and leave the loop without
            // waiting for the result.
            if (GetProgress() > 0.9999)
            {
                SubmitAnswer(true);

                break;
            }

            _currentTime = Time.realtimeSinceStartup - startTime;

            yield return null;
        }
        // The ticking goes on for one more second after the loop ends.
        yield return new WaitForSeconds(1f);

        TickingSound.Stop();
    }

    /// <summary>
    /// Shuffling the answer transforms changes only their display order; each view keeps its own
    /// AnswerIndex. The clock starts two seconds after the appear message.
    /// </summary>
    public IEnumerator Show()
    {
        AnswerContainer.ShuffleChildren();

        BroadcastMessage("OnViewDidAppear", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(2f);

        StartCoroutine(Timer());
    }

    /// <summary>
    /// The interactive background exists only when a prefab is set, and HideBackground depends on
    /// it.
    /// </summary>
    public void Awake()
    {
        TimeBar.Progress = this;
        if (InteractiveBackgroundPrefab != null)
        {
            _bgController = Instantiate(InteractiveBackgroundPrefab);
            _bgController.transform.SetParent(transform, false);
        }
    }

    /// <summary>
    /// Destroying the game object two seconds after the disappear message also stops the ticking
    /// through OnDestroy.
    /// </summary>
    public IEnumerator Hide()
    {
        BroadcastMessage("OnViewDidDisappear", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(2f);

        Destroy(gameObject);
    }

    /// <summary>
    /// Moves the background's first child along z, from where it stands to -5.5, over 1.5 s.
    /// Mathf.Lerp clamps, so an overshooting last frame still ends at exactly -5.5.
    /// </summary>
    public IEnumerator HideBackground()
    {
        float elapsed = 0f;
        float duration = 1.5f;
        float currentZ = _bgController.transform.GetChild(0).localPosition.z;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            _bgController.transform.GetChild(0).localPosition = new Vector3(_bgController.transform.GetChild(0).localPosition.x, _bgController.transform.GetChild(0).localPosition.y, Mathf.Lerp(currentZ, -5.5f, elapsed / duration));

            yield return null;
        }
    }

    /// <summary>
    /// Only the sound is paused or resumed; the countdown itself is held by PauseTime.
    /// </summary>
    public void PauseTickingSound(bool isPaused)
    {
        if (isPaused)
        {
            TickingSound.Pause();
        }
        else
        {
            TickingSound.Resume();
        }
    }

    public void OnDestroy()
    {
        TickingSound.Stop();
    }

    /// <summary>
    /// Order matters: the user's answer is read for the sound and the verdict before
    /// LockAnswerViews removes the toggles it comes from. _submittedresult is set only one second
    /// later, which ends Timer and unlocks SeenResult; after that, instance listeners are told
    /// first, then static ones.
    /// </summary>
    public IEnumerator ShowCorrectAnswers()
    {
        // Get the answer views and show the opponent's answer
        foreach (var answerView in AnswerViews)
        {
            answerView.ShowOpponentAnswer();
        }

        PlayAnswersSound(Model.AnswerMask, GetUserAnswer());

        if (BeerQuestionHelper.AreAnswersCorrect(Model.AnswerMask, GetUserAnswer()))
        {
            BroadcastMessage("CorrectAnswer", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            BroadcastMessage("WrongAnswer", SendMessageOptions.DontRequireReceiver);
        }

        // Receivers get the correct answer mask as the message argument.
        BroadcastMessage("OnShowResult", Model.AnswerMask, SendMessageOptions.DontRequireReceiver);

        LockAnswerViews(true);


        yield return new WaitForSeconds(1f);
        _submittedresult = true;

        if (_correctAnswersShown != null)
        {
            _correctAnswersShown();
        }

        if (_questionOver != null)
        {
            _questionOver();
        }
    }

    /// <summary>
    /// Removing each Toggle stops the answers from changing after the result is shown.
    /// </summary>
    public void LockAnswerViews(bool b)
    {
        foreach (var answerView in AnswerViews)
        {
            Destroy(answerView.GetComponent<Toggle>());
        }
    }

    /// <summary>
    /// Any wrong pick plays the false sound; otherwise the correct sound plays.
    /// </summary>
    private void PlayAnswersSound(BeerAnswerMask correctAnswers, BeerAnswerMask usersAnswers)
    {
        if (BeerQuestionHelper.AnyAnswersWereIncorrect(correctAnswers, usersAnswers))
        {
            FalseSound.Play();
        }
        else
        {
            CorrectSound.Play();
        }
    }
}
