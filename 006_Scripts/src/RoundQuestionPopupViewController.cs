/*
 * Fills a popup with one question of a round: the title, question text, possible answers, each
 * player's given answers and the correct answers. It then points the error-report button at the
 * question's id. Init reads the current game session to get both player names. Every row is an
 * instance of the text prefab, placed under either the questions container or the answers
 * container.
 */
using System;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI;
using Evolution.UI.Popup;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;

public class RoundQuestionPopupViewController : GenericPopup , IViewModel<BeerQuizRound>
    {
        public GameObject TextElementPrefab;
        public Transform QuestionsParent;
        public Transform AnswersParent;
        public ReportErrorInQuestionButtonBehaviour ReportError;

        [HideInInspector]
        public string Title;
        [HideInInspector]
        public string QuestionText;
        [HideInInspector]
        public string CorrectAnswers;

        private Action _closed;

        public BeerQuizRound Model { get; private set; }

        private ILocalization _localization;

        public event Action Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        /// <summary>
        /// questionIndex is a position in Model.Questions. Given answers are looked up by the
        /// question id converted to a string, so both answer dictionaries must be keyed that way.
        /// </summary>
        public void Init(BeerQuizRound round, int questionIndex)
        {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            BeerQuizSession session = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>().GameSession;

            Model = round;

            // Round and question are shown one-based. For example, Index 0 with questionIndex 2
            // gives "Round 1, Question 3", using the localized words.
            Title = string.Format("{0} {1}, {2} {3}", _localization.GetText("Round"), round.Index + 1, _localization.GetText("Question"), questionIndex + 1);
            QuestionText = Model.Questions[questionIndex].Text;

            // An empty row is placed before the possible answers in the questions container.
            AddEmptyLine(QuestionsParent);

            AddPossibleAnswers(Model.Questions[questionIndex]);
            int questionId = Model.Questions[questionIndex].Id;

            // Each player's row is added only when that player's answer dictionary exists.
            if (round.UsersAnswers != null)
            {
                AddGivenAnswers(session.MyName, BeerQuestionHelper.StringToAnswerMask(round.UsersAnswers[questionId.ToString()]));
            }

            if (round.OpponentsAnswers != null)
            {
                AddGivenAnswers(session.MyOpponentsName,
                    BeerQuestionHelper.StringToAnswerMask(round.OpponentsAnswers[questionId.ToString()]));
            }

            CorrectAnswers = string.Format("{0} : {1}", _localization.GetText("CorrectAnswers"), AnswerMaskToFormattedString(Model.Questions[questionIndex].AnswerMask));

            ReportError.Init(Model.Questions[questionIndex].Id);
        }

        private void AddPossibleAnswers(BeerQuestion question)
        {
            foreach (var answer in question.Answers)
            {
                GameObject textElement = Instantiate(TextElementPrefab);
                textElement.transform.SetParent(QuestionsParent);
                textElement.transform.SetAsLastSibling();

                Text text;
                // A row whose prefab has no Text component stays in the hierarchy but shows no
                // text.
                if (textElement.TryGetComponent(out text))
                {
                    text.text = string.Format("{0} : {1}", answer.Key, answer.Value);
                }
            }
        }

        private void AddGivenAnswers(string username, BeerAnswerMask answers)
        {
            GameObject textElement = Instantiate(TextElementPrefab);
            textElement.transform.SetParent(AnswersParent);
            textElement.transform.SetAsLastSibling();

            Text text;
            if (!textElement.TryGetComponent(out text))
                return;

            text.text = string.Format("{0} : {1}", username, AnswerMaskToFormattedString(answers));
        }

        private void AddEmptyLine(Transform parent)
        {
            GameObject textElement = Instantiate(TextElementPrefab);
            textElement.transform.SetParent(parent);
            textElement.transform.SetAsLastSibling();

            Text text;
            if (!textElement.TryGetComponent(out text))
                return;

            text.text = string.Empty;
        }

        /// <summary>
        /// Splits the mask into its set flags and joins their names with ", ". For example, flags A
        /// and C give "A, C", and no returned flags give an empty string.
        /// </summary>
        private string AnswerMaskToFormattedString(BeerAnswerMask answerMask)
        {
            var flags = new System.Collections.Generic.List<BeerAnswerMask>(EnumX.GetFlags(answerMask));
            string formattedAnswerString = string.Empty;

            for (int i = 0; i < flags.Count; i++)
            {
                if (i != (flags.Count - 1))
                {
                    formattedAnswerString += flags[i] + ", ";
                }
                else
                {
                    formattedAnswerString += flags[i];
                }
            }

            return formattedAnswerString;
        }
    }
