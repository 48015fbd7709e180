/*
 * Shows one round of a quiz session as a row of beer-glass prefabs for the user and for the
 * opponent, and highlights the row while it is the session's current round. Init assigns the round
 * through the Model setter, which localizes the category and calls RefreshView. RefreshView reads
 * the session from the service locator to decide which side has played. It then builds glasses
 * either one per answered question or, for mini-game rounds, from a point total split over three
 * glasses. The localization service is fetched in Awake and must exist before Init runs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;

public class RoundSummaryViewController : MonoBehaviour, IViewModel<BeerQuizRound>
{
    /// <summary>
    /// HighlightColor is used while this row is the session's current round and the session is not
    /// over; DefaultColor is used otherwise.
    /// </summary>
    public Color DefaultColor = Color.white;
    public Color HighlightColor = Color.white;

    public ILocalization _localization;

    private BeerQuizRound _model;
    /// <summary>
    /// Index passed to Init; Init uses it for the highlight because the round itself may still be
    /// null.
    /// </summary>
    private int _roundIndex;
    public Image Background;
    public GameObject BeerGlassPrefab;

    [HideInInspector]
    public string CategoryLabel;

    /// <summary>
    /// Set by Init and RefreshView. A side counts as playing while it has not played this round and
    /// the session is still running. Opponent answers stay hidden while the opponent has played but
    /// the user has not.
    /// </summary>
    public bool OpponentAnswersAreHidden;
    public bool OpponentIsPlaying;
    public Transform OpponentResultParent;
    public string RoundLabel;

    public bool UserIsPlaying;
    public Transform UserResultParent;

    public BeerQuizRound Model
    {
        get { return _model; }
        private set
        {
            _model = value;
            // A null round, not yet created, leaves the category label and glasses untouched; Init
            // still sets the label, color and playing flags.
            if (_model == null)
            {
                return;
            }

            GaltaRio.Logger.Debug(_model.ToString());
            // Uses the service fetched in Awake, so assigning Model before Awake has run has no
            // localization to call.
            CategoryLabel = _localization.GetText(value.Category);
            RefreshView(_model);
        }
    }

    private void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void Init(BeerQuizRound round, int index)
    {
        // Assigning Model first runs RefreshView for a non-null round, which colors the row by
        // round.Index; the color is then set again from the passed index, which also covers a null
        // round.
        Model = round;
        _roundIndex = index;

        BeerQuizSession session =
            ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>().
                GameSession;
        Background.color = session.CurrentRound == _roundIndex && !session.IsOver
            ? HighlightColor
            : DefaultColor;
        // The label is one-based: index 0 shows "1".
        RoundLabel = (index + 1).ToString();

        // For a current round that has not been created yet, whoever has the turn is shown as
        // playing.
        if (round == null && session.CurrentRound == index)
        {
            UserIsPlaying = session.IsMyTurn;
            OpponentIsPlaying = !session.IsMyTurn;
        }
    }

    public void RefreshView(BeerQuizRound round)
    {
        BeerQuizSession session =
            ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>().
                GameSession;
        Background.color = session.CurrentRound == round.Index && !session.IsOver
            ? HighlightColor
            : DefaultColor;

        Dictionary<string, string> usersAnswers = round.UsersAnswers;
        Dictionary<string, string> opponentsAnswers = round.OpponentsAnswers;

        UserIsPlaying = !round.UserHasPlayed && !session.IsOver;
        OpponentIsPlaying = !round.OpponentHasPlayed && !session.IsOver;
        // Keeps the opponent's result for a round out of view until the user has answered the same
        // round.
        OpponentAnswersAreHidden = !round.UserHasPlayed && round.OpponentHasPlayed &&
                                   !session.IsOver;

        // User glasses appear only once the user has played or the session is over. Normal rounds
        // show one glass per answered question; mini-game rounds show three glasses filled from
        // the point total.
        if (!UserIsPlaying && !round.IsMiniGame)
        {
            InitBeerGlasses(UserResultParent, round.Questions, usersAnswers);
        }
        else if (!UserIsPlaying && round.IsMiniGame)
        {
            InitBeerGlasses(UserResultParent, round.UsersPoints);
        }

        // Normal rounds build opponent glasses even when the opponent has not played; questions
        // with no entry in opponentsAnswers, or a null dictionary, produce no glass. Mini-game
        // rounds also require OpponentHasPlayed.
        if (!OpponentAnswersAreHidden && !round.IsMiniGame)
        {
            InitBeerGlasses(OpponentResultParent, round.Questions, opponentsAnswers);
        }
        else if (!OpponentAnswersAreHidden && round.OpponentHasPlayed && round.IsMiniGame)
        {
            InitBeerGlasses(OpponentResultParent, round.OpponentsPoints);
        }
    }

    /// <summary>
    ///     Init beer glasses for default game
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="questions"></param>
    /// <param name="givenAnswers"></param>
    private void InitBeerGlasses(Transform parent, IEnumerable<BeerQuestion> questions,
                                 Dictionary<string, string> givenAnswers)
    {
        // Removes the previous glasses so that a refresh does not add a second row.
        ClearBeerGlasses(parent);

        // Sorting a copy by Index orders the glasses without reordering the round's own question
        // collection.
        var list = new List<BeerQuestion>(questions);
        list.Sort((x, y) => x.Index.CompareTo(y.Index));

        for (int i = 0; i < list.Count; i++)
        {
            BeerQuestion question = list[i];

            //skip unfinished rounds
            if (givenAnswers == null || !givenAnswers.ContainsKey(question.Id.ToString()))
            {
                continue;
            }

            string answer = givenAnswers[question.Id.ToString()];

            //default
            int maxPoints = 1;
            int points = 0;

            if (!BeerQuestionHelper.AnyAnswersWereIncorrect(question.AnswerMask,
                                                            BeerQuestionHelper.
                                                                StringToAnswerMask(answer)))
            {
                maxPoints = BeerQuestionHelper.GetMaxCorrectAnswers(question.AnswerMask);
                points = BeerQuestionHelper.GetNumberOfCorrectAnswers(question.AnswerMask,
                                                                      BeerQuestionHelper.
                                                                          StringToAnswerMask(
                                                                              answer));
            }
            GameObject go = Instantiate(BeerGlassPrefab);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            // Appending as the last sibling keeps the glasses in sorted question order under the
            // parent.
            go.transform.SetAsLastSibling();

            var listElement = go.GetComponent<SingleRoundViewController>();
            // i is the position in the sorted list and also counts skipped questions.
            listElement.Init(Model, i, points, maxPoints);
        }
    }

    /// <summary>
    ///     Init beer glasses for spin the wheel result
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="points"></param>
    private void InitBeerGlasses(Transform parent, int points)
    {
        // Splits the total into three glasses of up to three points each, filled left to right.
        // For example, 5 points gives 3, 2, 0, and anything above 9 still shows 3, 3, 3. Zero or a
        // negative total gives three empty glasses.
        for (int i = 0; i < 3; i++)
        {
            //first part 1-3 points
            int displayedPoints = 0;

            for (int j = 0; j < 3; j++)
            {
                points--;
                if (points >= 0)
                {
                    displayedPoints++;
                }
            }

            GameObject go = Instantiate(BeerGlassPrefab);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.SetAsLastSibling();

            var listElement = go.GetComponent<SingleRoundViewController>();
            listElement.Init(Model, displayedPoints);
        }
    }

    private void ClearBeerGlasses(Transform parent)
    {
        // Destroy takes effect only at the end of the frame, so childCount and the child indexes
        // stay the same during the loop and every child is visited.
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
