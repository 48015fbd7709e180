/*
 * Holds one quiz round on the client: its category, questions, each side's answers and points, and
 * a State field. The first constructor builds a round from a server round response. It turns each
 * question into a BeerQuestion and each answer list into a dictionary from question id to answer
 * mask. The other constructors build a round from a category or from questions given by the
 * caller. Equals decides whether two rounds match by their play flags, answers, question ids,
 * points and category.
 */
using Evolution;
using QuizCore.Enums;
using QuizCore.Webservice.RestModels;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace QuizCore.Game
{
    public class BeerQuizRound : Round
    {
        /// <summary>
        /// State starts at None, and no constructor here changes it.
        /// </summary>
        public RoundState State = RoundState.None;
        public int Index;
        public bool IsMiniGame { get; set; }
        public string Category { get; set; }
        public BeerQuestion[] Questions { get; set; }
        public Dictionary<string, string> UsersAnswers { get; set; }
        public Dictionary<string, string> OpponentsAnswers { get; set; }
        public int UsersPoints { get; set; }
        public int OpponentsPoints { get; set; }
        public BeerMiniGameType MiniGameType { get; set; }

        public BeerQuizRound(BeerQuizGetRoundResponse round)
        {
            Index = round.Index;
            IsMiniGame = round.IsMiniGame;
            Category = round.Category;
            List<BeerQuestion> beerQuestions = new List<BeerQuestion>();
            // round.Questions must not be null, because foreach over null throws. The answer
            // arrays may be null; they give null dictionaries.
            foreach (var q in round.Questions)
            {
                beerQuestions.Add(new BeerQuestion(q));
            }
            Questions = beerQuestions.ToArray();
            UsersAnswers = AnswerResponseToDictionary(round.UsersAnswers);
            OpponentsAnswers = AnswerResponseToDictionary(round.OpponentsAnswers);
            UsersPoints = round.UserPoints;
            OpponentsPoints = round.OpponentPoints;
            OpponentHasPlayed = round.OpponentHasPlayed;
            UserHasPlayed = round.UserHasPlayed;

            // Only an empty or missing type is mapped here. Any other string leaves MiniGameType
            // at its default, which is also None (0).
            if (string.IsNullOrEmpty(round.MiniGameType))
            {
                MiniGameType = BeerMiniGameType.None;
            }
        }
        public BeerQuizRound() { }

        public BeerQuizRound(int index, BeerQuizCategory category, bool userHasPlayed)
        {
            Index = index;
            Category = category.Name;
            UserHasPlayed = userHasPlayed;
            // Questions and both answer maps stay null here; IsMiniGame follows the category's
            // Type.
            IsMiniGame = category.Type == CategoryType.MiniGame;
        }

        public BeerQuizRound(int index, string category, BeerQuestion[] questions, bool userHasPlayed)
        {
            Index = index;
            Category = category;
            Questions = questions;
            UserHasPlayed = userHasPlayed;
            IsMiniGame = false;
        }

        /// <summary>
        /// Answer maps are compared by their entries and question arrays by their question ids, so
        /// a round rebuilt from an identical server response counts as equal.
        /// </summary>
        public bool Equals(BeerQuizRound other)
        {
            // Index, State, IsMiniGame, MiniGameType and OpponentHasPlayed are not compared, and
            // other must not be null.
            if (UserHasPlayed != other.UserHasPlayed) return false;
            if (IsOver != other.IsOver) return false;
            if (!SameItems(UsersAnswers, other.UsersAnswers)) return false;
            if (!SameItems(OpponentsAnswers, other.OpponentsAnswers)) return false;
            if (!SameItems(Questions?.Select(q => q.Id), other.Questions?.Select(q => q.Id))) return false;
            if (UsersPoints != other.UsersPoints) return false;
            if (OpponentsPoints != other.OpponentsPoints) return false;
            if (Category != other.Category) return false;
            return true;
        }

        static bool SameItems<T>(IEnumerable<T> items, IEnumerable<T> others)
        {
            // Two nulls count as equal, and one null as different. Otherwise the counts must match
            // and no item of the first may be missing from the second, so order is ignored. For
            // example, ids {3, 5} and {5, 3} give counts 2 and 2 and an empty Except, so they
            // match. For dictionaries the items are key-value pairs, so both the key and the value
            // must match.
            return items == null ? others == null : others != null && items.Count() == others.Count() && !items.Except(others).Any();
        }

        Dictionary<string, string> AnswerResponseToDictionary(IEnumerable<BeerQuizGetAnswersResponse> answers)
        {
            if (answers == null) return null;
            Dictionary<string, string> answersDict = new Dictionary<string, string>();
            foreach (var a in answers)
            {
                // Add throws ArgumentException if two answers share a QuestionId.
                answersDict.Add(a.QuestionId, a.AnswerMask);
            }
            return answersDict;
        }

        [OnSerialized]
        internal void CheckRoundState(StreamingContext context)
        {
            if (State == RoundState.Started)
            {
            }
        }

        public override string ToString()
        {
            // Questions and both answer maps are formatted by their own ToString, which prints the
            // type name rather than their contents.
            return string.Format("Index: {0}, State: {1}, IsMiniGame: {2}, Category: {3}, Questions: {4}, UsersAnswers: {5}, OpponentsAnswers: {6}, UsersPoints: {7}, OpponentsPoints: {8}, MiniGameType: {9}", Index, State, IsMiniGame, Category, Questions, UsersAnswers, OpponentsAnswers, UsersPoints, OpponentsPoints, MiniGameType);
        }
    }
}
