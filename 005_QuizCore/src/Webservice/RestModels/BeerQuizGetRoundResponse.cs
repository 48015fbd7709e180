/*
 * One round as the server sends it. BeerQuizRound's first constructor copies these fields and
 * turns both answer arrays into dictionaries keyed by question id.
 */
namespace QuizCore.Webservice.RestModels
{
	public class BeerQuizGetRoundResponse
	{
		public string Category;
		public int Index;
		public bool IsMiniGame;
		public bool IsOver;
		public string MiniGameType;
		public bool OpponentHasPlayed;
		public int OpponentPoints;
		public BeerQuizGetAnswersResponse[] OpponentsAnswers;
		public BeerQuizGetQuestionResponse[] Questions;
		public bool UserHasPlayed;
		public int UserPoints;
		public BeerQuizGetAnswersResponse[] UsersAnswers;
	}
}
