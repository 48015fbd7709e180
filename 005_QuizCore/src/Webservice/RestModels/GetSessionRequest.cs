/*
 * Request body for fetching one session, and the session model the server returns.
 * GameSessionService.GetGameSessionUpdate sends GetSessionRequest. GameSessionResponse is what the
 * getsessionupdate and replychallengerequest handlers decode from the reply's data, and the
 * element type of the getallsessions Sessions array. Its rounds arrive as
 * BeerQuizGetRoundResponse, the input that BeerQuizRound's first constructor reads.
 */
using System.Collections.Generic;
using Evolution.Webservice.CustomConverters;
using Newtonsoft.Json;
using QuizCore.Game;

namespace QuizCore.Webservice.RestModels
{
    class GetSessionRequest
    {
        public int SessionId;
        public string Language;
        public int UserId;
    }

    public class GameSessionResponse
    {
        public int SessionId;
        public int CurrentRound;
        public string Status;
        public bool IsMyTurn;
        public int OpponentId;
        public string OpponentName;
        public int OpponentRank;
        public string OpponentsAvatarJson;
        public string MyAvatarJson;
        public int MyId;
        public string MyName;
        public int MyRank;
        public int NextPlayersTurn;
        public bool OpponentHasGivenUp;
        public bool UserHasGivenUp;
        public BeerQuizGetRoundResponse[] BeerQuizRounds;
        /// <summary>
        /// PotentialQuestions goes through DictionaryOrEmptyArrayConverter instead of Json.NET's
        /// default dictionary handling.
        /// </summary>
        [JsonConverter(typeof(DictionaryOrEmptyArrayConverter<string, BeerQuizGetQuestionResponse[]>))]
        public Dictionary<string, BeerQuizGetQuestionResponse[]> PotentialQuestions;
        public BeerQuizCategory[] PotentialCategories;
        public int LastResponseTime;
        public int MyDeltaElo;
        public int NewMessagesCount;
        public bool InitiatedChallenge;
        public string ChallengerName;
    }
}
