/*
 * A request model carrying the id of a question reported as erroneous, settable only through the
 * constructor.
 */
namespace Evolution.Webservice.RestModels
{
    public class ReportQuestionErrorRequest
    {
        public int QuestionId { get; private set; }

        public ReportQuestionErrorRequest(int questionId)
        {
            this.QuestionId = questionId;
        }
    }
}
