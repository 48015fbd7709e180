using QuizCore.Game;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuizCore.Webservice.RestModels;
using QuizCore.Enums;
using Evolution.Common;
using UnityEngine;
using Evolution;
using Evolution.Webservice;
using Evolution.Interfaces;
using Evolution.Implementations;
using Newtonsoft.Json;
using System.IO;
using Application = UnityEngine.Application;
using Evolution.EVODebug;

namespace QuizCore.Game
{
    public abstract class GameSession : IEquatable<GameSession>
    {
        /// <summary>
        /// Id identifying the session against the server
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Id of the opponent in this session, specifically not named OpponentId for looks in json
        /// </summary>
        public int MyOpponentId { get; set; }
        /// <summary>
        /// Name of the opponent in this session
        /// </summary>
        public string MyOpponentsName { get; set; }
        /// <summary>
        /// Id of the player
        /// </summary>
        public int MyId { get; set; }
        /// <summary>
        /// Name of the player
        /// </summary>
        public string MyName { get; set; }
        /// <summary>
        /// Indicates if the user initiated this challange. 
        /// This value is issued from the back-end.
        /// </summary>
        public bool UserInitiatedChallenge { get; set; }

        public virtual bool Equals(GameSession other)
        {
            // Two sessions are equal when they share the server Id, whatever their state.
            return this.Id == other.Id;
        }
    }

    public class BeerQuizSession : GameSession
    {
        private const int MaxRoundsCount = 5;

        /// <summary>
        /// The last official response time from the server
        /// </summary>
        public int LastResponseTime { get; set; }
        /// <summary>
        /// Id of the player who owes the server a response to the current state
        /// </summary>
        public int NextPlayersTurn;
        /// <summary>
        /// Indicates if the session needs synchronization
        /// </summary>
        public bool NeedsSynchronization;
        /// <summary>
        /// The current round of this game. When 5 for each player the game is over
        /// </summary>
        public int CurrentRound { get; set; }
        /// <summary>
        /// The 10 rounds of this quizsession which are predefined 
        /// </summary>
        public BeerQuizRound[] Rounds { get; set; }
        /// <summary>
        /// Indicates if it is currently the user playing this session
        /// </summary>
        public bool IsMyTurn { get; set; }
        /// <summary>
        /// Indicates if the user gave up
        /// </summary>
        public bool UserHasGivenUp { get; set; }
        /// <summary>
        /// Indicates if the opponent gave up
        /// </summary>
        public bool OpponentHasGivenUp { get; set; }
        /// <summary>
        /// Indicates the current amount of new messages in this session
        /// </summary>
        public int NewMessagesCount;
        /// <summary>
        /// The current state of the session. 
        /// Property will be parsed from string -> enum, this is manual mapping and depends heavily on the status codes from the server.
        /// </summary>
        public BeerQuizSessionStatus Status { get; set; }
        /// <summary>
        /// Json containing info about muscles
        /// </summary>
        public string MyAvatarJson { get; set; }
        /// <summary>
        /// Json containing info about muscles
        /// </summary>
        public string OpponentsAvatarJson { get; set; }
        /// <summary>
        /// The IHRanking of the opponent this time
        /// </summary>
        public int OpponentRank { get; set; }
        /// <summary>
        /// The IHRanking of the logged in user in this session
        /// </summary>
        public int MyRank { get; set; }
        /// <summary>
        /// A list of potential questions for every category
        /// </summary>
        public Dictionary<string, List<BeerQuestion>> PotentialQuestions { get; set; }
        /// <summary>
        /// Categories that questions can be included from in this quiz aka the pool
        /// </summary>
        public BeerQuizCategory[] PotentialCategories { get; set; }
        /// <summary>
        /// The number of points that have been won towards either the game, or a ranking
        /// </summary>
        public int MyDeltaElo { get; set; }

        /// <summary>
        /// Indicates if the session has reached a final state
        /// </summary>
        public bool IsOver
        {
            get
            {
                // Every terminal status, including rejection and timeout; waiting and turn states
                // are not over.
                return Status == BeerQuizSessionStatus.Draw
                    || Status == BeerQuizSessionStatus.Lost
                    || Status == BeerQuizSessionStatus.OpponentGaveUp
                    || Status == BeerQuizSessionStatus.Rejected
                    || Status == BeerQuizSessionStatus.Timeout
                    || Status == BeerQuizSessionStatus.UserGaveUp
                    || Status == BeerQuizSessionStatus.Won;
            }
        }

        /// <summary>
        /// implicit cast of dto into a client-side model
        /// </summary>
        /// <param name="gameSessionResponse"></param>
        internal BeerQuizSession(GameSessionResponse gameSessionResponse)
        {
            Id = gameSessionResponse.SessionId;
            UserInitiatedChallenge = gameSessionResponse.InitiatedChallenge;
            MyName = gameSessionResponse.MyName;
            MyId = gameSessionResponse.MyId;
            MyOpponentsName = gameSessionResponse.OpponentName;
            MyOpponentId = gameSessionResponse.OpponentId;
            CurrentRound = gameSessionResponse.CurrentRound;
            OpponentRank = gameSessionResponse.OpponentRank;
            MyRank = gameSessionResponse.MyRank;
            LastResponseTime = gameSessionResponse.LastResponseTime;
            NextPlayersTurn = gameSessionResponse.NextPlayersTurn;
            NewMessagesCount = gameSessionResponse.NewMessagesCount;
            MyDeltaElo = gameSessionResponse.MyDeltaElo;

            var tempRounds = new List<BeerQuizRound>();
            // Throws if the response carries no rounds list.
            foreach (BeerQuizGetRoundResponse round in gameSessionResponse.BeerQuizRounds)
                tempRounds.Add(new BeerQuizRound(round));
            this.Rounds = tempRounds.ToArray();
            IsMyTurn = gameSessionResponse.IsMyTurn;
            GameSessionStatus status;

            // On a parse failure Status keeps its default value and the session is still built.
            if (!EnumX.TryParse(gameSessionResponse.Status.Trim(), true, out status))
            {
                Debug.LogError("GAMESESSION: Failed to parse " + gameSessionResponse.Status + " to gamesession status");
            }
            else
                Status = GetStatus(status, gameSessionResponse);
            MyAvatarJson = gameSessionResponse.MyAvatarJson;
            OpponentsAvatarJson = gameSessionResponse.OpponentsAvatarJson;

            //temp beerquestions
            PotentialQuestions = new Dictionary<string, List<BeerQuestion>>();
            // PotentialCategories is only copied when questions are present, otherwise it stays
            // null.
            if (gameSessionResponse.PotentialQuestions != null)
            {
                foreach (var kvp in gameSessionResponse.PotentialQuestions)
                {
                    var tempBeerQuestions = new List<BeerQuestion>();
                    foreach (var beerquestion in kvp.Value)
                    {
                        tempBeerQuestions.Add(new BeerQuestion(beerquestion));
                    }

                    // Add throws on a duplicate category key.
                    PotentialQuestions.Add(kvp.Key, tempBeerQuestions);
                }
                PotentialCategories = gameSessionResponse.PotentialCategories;
            }
        }

        /// <summary>
        /// default constructor for the json converter to initialize
        /// </summary>
        public BeerQuizSession()
        {

        }
        public override string ToString()
        {
            return string.Format("NextPlayersTurn: {0}, NeedsSynchronization: {1}, LastResponseTime: {2}, CurrentRound: {3}, Rounds: {4}, IsMyTurn: {5}, UserHasGivenUp: {6}, OpponentHasGivenUp: {7}, Status: {8}, MyAvatarJson: {9}, OpponentsAvatarJson: {10}, OpponentRank: {11}, MyRank: {12}, PotentialQuestions: {13}, IsOver: {14}",
                NextPlayersTurn, NeedsSynchronization, LastResponseTime, CurrentRound, Rounds, IsMyTurn, UserHasGivenUp, OpponentHasGivenUp, Status, MyAvatarJson, OpponentsAvatarJson, OpponentRank, MyRank, PotentialQuestions, IsOver);
        }

        /// <summary>
        /// Compares the Id and the state fields that change during play. The round loop never
        /// returns false, so differing rounds do not make sessions unequal.
        /// Other.Rounds must be at least as long as Rounds.
        /// </summary>
        public bool Equals(BeerQuizSession other)
        {
            if (this.Id != other.Id) return false;
            if (this.LastResponseTime != other.LastResponseTime) return false; ;
            if (this.CurrentRound != other.CurrentRound) return false; ;
            if (this.UserHasGivenUp != other.UserHasGivenUp) return false; ;
            if (this.OpponentHasGivenUp != other.OpponentHasGivenUp) return false; ;
            if (this.NewMessagesCount != other.NewMessagesCount) return false; ;
            if (this.Status != other.Status) return false;
            if (this.IsMyTurn != other.IsMyTurn) return false;
            for (int i = 0; i < Rounds.Length; i++)
            {
                if (Rounds[i] == null || other.Rounds[i] == null)
                {
                    continue;
                }
                else if (Rounds[i].Equals(other.Rounds[i]))
                {
                    continue;
                }
            }
            if (this.MyDeltaElo != other.MyDeltaElo) return false;
            return true;
        }

        /// <summary>
        /// Maps mirror information between server and client-side enums
        /// </summary>
        /// <param name="status"></param>
        /// <param name="gameSessionResponse"></param>
        /// <returns></returns>
        BeerQuizSessionStatus GetStatus(GameSessionStatus status, GameSessionResponse gameSessionResponse)
        {
            switch (status)
            {
                case GameSessionStatus.PendingAgreement:
                    return BeerQuizSessionStatus.WaitingForAgreement;
                case GameSessionStatus.Running:
                    //check if its the users turn
                    if (this.Rounds != null && Rounds.Length >= CurrentRound)
                    {
                        if (!IsMyTurn)
                            return BeerQuizSessionStatus.WaitingForOpponentsTurn;
                        else if (IsMyTurn)
                            return BeerQuizSessionStatus.UsersTurn;
                    }

                    return IsMyTurn ? BeerQuizSessionStatus.OpponentsTurn : BeerQuizSessionStatus.Invalid;
                case GameSessionStatus.Rejected:
                    return BeerQuizSessionStatus.Rejected;
                case GameSessionStatus.Ended:
                    // An ended game before round 5 is taken as a give-up; if neither give-up flag
                    // is set it falls through to Timeout.
                    if (CurrentRound < MaxRoundsCount)
                    {
                        //ended because of either user or opponent gave up
                        if (gameSessionResponse.UserHasGivenUp)
                            return BeerQuizSessionStatus.UserGaveUp;
                        else if (gameSessionResponse.OpponentHasGivenUp)
                            return BeerQuizSessionStatus.OpponentGaveUp;
                    }
                    else
                    {
                        //game should be over, check who won
                        int userScore = GetFinalScore();
                        int opponentsScore = GetFinalScore(true);

                        //user
                        if (userScore > opponentsScore)
                            return BeerQuizSessionStatus.Won;
                        //opponent
                        else if (userScore < opponentsScore)
                            return BeerQuizSessionStatus.Lost;
                        //draw
                        else if (userScore == opponentsScore)
                            return BeerQuizSessionStatus.Draw;
                    }
                    break;
                case GameSessionStatus.TimedOut:
                    return BeerQuizSessionStatus.Timeout;
            }

            // Any status not handled above, and an ended game with no decided result, is reported
            // as Timeout, which IsOver treats as final.
            return BeerQuizSessionStatus.Timeout;
        }

        [OnDeserialized]
        public void CheckForUnfinishedSession(StreamingContext context)//search for probably corrupt data caused by app backgrounding
        {
            string debug = "1\n";
            try
            {
                // Fills in an empty answer for every question the user never answered in a round
                // left mid-play (still the user's turn, marked played but not over), so the scoring
                // in UpdateSessionState counts them as unanswered instead of skipping the round's
                // state. A session in any other state is loaded as it was saved.
                if (IsMyTurn && Rounds[CurrentRound].UserHasPlayed == true && Rounds[CurrentRound].IsOver == false)
                {
                    if (Rounds[CurrentRound].IsMiniGame == false)
                    {
                        foreach (var question in Rounds[CurrentRound].Questions)
                        {
                            if (Rounds[CurrentRound].UsersAnswers == null) { debug += "3\n"; }
                            if (!Rounds[CurrentRound].UsersAnswers.ContainsKey(question.Id.ToString()))
                            {
                                Rounds[CurrentRound].UsersAnswers.Add(question.Id.ToString(), "");
                            }
                        }
                    }
                    // Recomputes turn, status and points with the current server time, and marks the
                    // session for synchronization.
                    UpdateSessionState(Singleton<GameServices>.Instance.GetService<IWebserviceManager>().GetUnixTime());
                }
            }
            catch (Exception exception)
            {
                // Any failure here, including an index past Rounds or a missing answer dictionary,
                // is only logged so deserialization still succeeds; the debug trail shows how far
                // the check got.
                GaltaRio.Logger.Debug(exception + " " + debug);
            }
        }

        public void UpdateSessionState(int timeStamp)
        {
            LastResponseTime = timeStamp;
            NeedsSynchronization = true;
            // Rounds[CurrentRound] is read before CurrentRound may be incremented below, so points
            // and flags are written to the round just played. Rounds must hold more than
            // CurrentRound entries or this throws.
            var round = Rounds[CurrentRound];

            // Only the joiner of the challenge closes the match here, and only once CurrentRound
            // has reached 5; the initiator's last turn falls through to the parity branches below.
            if (CurrentRound == MaxRoundsCount && !UserInitiatedChallenge)
            {
                IsMyTurn = false;
                Status = GetFinalScore() > GetFinalScore(true) ? BeerQuizSessionStatus.Won : GetFinalScore() == GetFinalScore(true) ? BeerQuizSessionStatus.Draw : BeerQuizSessionStatus.Lost;
                round.IsOver = true;
            }

            else if (UserInitiatedChallenge && CurrentRound % 2 != 0 || !UserInitiatedChallenge && CurrentRound % 2 == 0)
            {
                NextPlayersTurn = MyOpponentId;
                IsMyTurn = false;
                Status = BeerQuizSessionStatus.WaitingForOpponentsTurn;
            }
            else if (!UserInitiatedChallenge && CurrentRound % 2 != 0 || UserInitiatedChallenge && CurrentRound % 2 == 0)
            {
                Debug.Log("<color=yellow>Incrementing round and still my turn</color>");
                NextPlayersTurn = MyId;
                IsMyTurn = true;
                CurrentRound += 1;
                round.IsOver = true;
                Status = BeerQuizSessionStatus.UsersTurn;
            }
            round.UserHasPlayed = true;
            // Mini-game rounds keep whatever points they already hold; only question rounds are
            // scored here.
            if (round.IsMiniGame)
                return;

            // Points are recomputed from the stored answers on every call, so calling this twice
            // does not double them.
            round.UsersPoints = 0;
            round.OpponentsPoints = 0;

            foreach (var question in round.Questions)
            {
                if (round.UsersAnswers != null && round.UsersAnswers.ContainsKey(question.Id.ToString()))
                {
                    int tempPoints = 0;
                    var userAnswers = BeerQuestionHelper.StringToAnswerMask(round.UsersAnswers[question.Id.ToString()]);
                    tempPoints = BeerQuestionHelper.GetNumberOfCorrectAnswers(question.AnswerMask, userAnswers);

                    // A question scores the number of correct options picked, but any wrong pick
                    // makes it worth 0. Example: correct A|C, picked A|C gives 2, picked A gives
                    // 1, picked A|B gives 0.
                    if (BeerQuestionHelper.AnyAnswersWereIncorrect(question.AnswerMask, userAnswers)) tempPoints = 0;
                    round.UsersPoints += tempPoints;
                }

                if (round.OpponentsAnswers != null && round.OpponentsAnswers.ContainsKey(question.Id.ToString()))
                {
                    int tempPoints = 0;
                    var opponentsAnswers = BeerQuestionHelper.StringToAnswerMask(round.OpponentsAnswers[question.Id.ToString()]);
                    tempPoints = BeerQuestionHelper.GetNumberOfCorrectAnswers(question.AnswerMask, opponentsAnswers);

                    if (BeerQuestionHelper.AnyAnswersWereIncorrect(question.AnswerMask, opponentsAnswers)) tempPoints = 0;
                    round.OpponentsPoints += tempPoints;
                }
            }
            // The joiner's last match result is decided again now that this round's question
            // points are tallied (a mini-game round returned above with its points already in).
            if (CurrentRound == MaxRoundsCount && !UserInitiatedChallenge)
                Status = GetFinalScore() > GetFinalScore(true) ? BeerQuizSessionStatus.Won : GetFinalScore() == GetFinalScore(true) ? BeerQuizSessionStatus.Draw : BeerQuizSessionStatus.Lost;
        }

        public int GetFinalScore(bool opponentScore = false)
        {
            int tempScore = 0;
            foreach (BeerQuizRound round in Rounds ?? new BeerQuizRound[0])
            {
                if (round != null)
                {
                    if (opponentScore)
                        tempScore += round.OpponentsPoints;
                    else tempScore += round.UsersPoints;
                }
            }
            return tempScore;
        }

    }

    /// <summary>
    /// All mirrors is true, its just more comfortable to work on client-side when each of the mirrors rooms already have a static type
    /// </summary>
    public class BeerQuestion
    {
        /// <summary>
        /// Id of this question
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// The question/request part of this question.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Sortindex of the question
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Strings holding the answers in localized user-language
        /// </summary>
        public Dictionary<BeerAnswerMask, string> Answers { get; set; }
        /// <summary>
        /// Holds the correct answers
        /// </summary>
        public BeerAnswerMask AnswerMask { get; set; }

        /// <summary>
        /// imagelocator for the question
        /// </summary>
        [JsonIgnore]
        public ICachedData Data { get; private set; }
        [JsonIgnore]
        public bool RequiresData { get; private set; }
        [JsonIgnore]
        public string DataPath { get; private set; }
        [JsonIgnore]
        public string Source { get; private set; }
        [JsonIgnore]
        public string Url { get; private set; }

        /// <summary>
        /// Method to cast a dto into a client-side model
        /// </summary>
        /// <param name="question">dto question model</param>
        public BeerQuestion(BeerQuizGetQuestionResponse question)
        {
            Id = question.Id;
            Text = question.Text;
            Index = question.Index;
            Answers = new Dictionary<BeerAnswerMask, string>()
            {
                { BeerAnswerMask.A, question.AnswerA },
                { BeerAnswerMask.B, question.AnswerB },
                { BeerAnswerMask.C, question.AnswerC },
                { BeerAnswerMask.D, question.AnswerD }
            };
            // The correct answers arrive as a string and are turned into a flag mask, which is
            // what the scoring compares against.
            AnswerMask = BeerQuestionHelper.StringToAnswerMask(question.AnswerMask);
            Source = question.Source;
            Url = question.Url;

            // Only image files get a cache entry; other types leave Data null and RequiresData
            // false. The path must be an absolute URI or the Uri constructor throws.
            if (!string.IsNullOrEmpty(question.DataPath))
            {
                DataPath = question.DataPath;
                RequiresData = true;
                var uri = new Uri(DataPath);
                string fileName = Path.GetFileName(uri.LocalPath);

                string extension = Path.GetExtension(question.DataPath);
                // Cached images live under the app's persistent data folder in QuestionData, named
                // by the file name taken from the URI.
                string path = Path.Combine(Application.persistentDataPath, "QuestionData");

                switch (FileHelper.GetFileTypeFromExtension(extension))
                {
                    case FileType.Image:
                        Data = new CachedImage(path, fileName);
                        break;
                    case FileType.Audio:
                    case FileType.Movie:
                    case FileType.Unknown:
                        RequiresData = false;
                        Debug.LogError("File not supported or unable to detect file type!");
                        break;
                }
            }
        }

        /// <summary>
        /// all dtos expose a default constructor for the json converted to initialize
        /// </summary>
        public BeerQuestion()
        {

        }

        public override string ToString()
        {
            string tempAnswers = "";
            foreach (var item in Answers)
            {
                tempAnswers += item.Key +" : " + item.Value + "\n";
            }
            return string.Format("Id: {0} DataPath: {1} Text: {2} Index: {3} Answers: {4} AnswerMask: {5}", Id, DataPath, Text, Index, tempAnswers, AnswerMask);
        }
    }

    public abstract class Round: IEquatable<Round>
    {
        /// <summary>
        /// Indicates if the round is played and scores tallied
        /// </summary>
        public bool IsOver { get; set; }
        /// <summary>
        /// Indicates if the current user played this round
        /// </summary>
        public bool UserHasPlayed { get; set; }
        /// <summary>
        /// Indicates if the current opponent played this round
        /// </summary>
        public bool OpponentHasPlayed { get; set; }

        public bool Equals(Round other)
        {
            // Every round compares equal to every other round.
            return true;
        }
    }
}
