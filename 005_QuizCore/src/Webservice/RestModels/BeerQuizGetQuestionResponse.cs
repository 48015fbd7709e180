/*
 * One question as the server sends it: four answer texts, an answer mask string, an int id and
 * source data.
 */
namespace QuizCore.Webservice.RestModels
{
	public class BeerQuizGetQuestionResponse
	{
		public string AnswerA;
		public string AnswerB;
		public string AnswerC;
		public string AnswerD;
		public string AnswerMask;
		public int Id;
		public string DataPath;
		public int Index;
		public string Text;
		public string Source;
		public string Url;
	}
}
