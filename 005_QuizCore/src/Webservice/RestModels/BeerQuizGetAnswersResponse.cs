/*
 * One server answer: a question id and an answer mask, both strings.
 */
namespace QuizCore.Webservice.RestModels
{
	public class BeerQuizGetAnswersResponse
	{
		public string AnswerMask;
		public string QuestionId;
	}
}
