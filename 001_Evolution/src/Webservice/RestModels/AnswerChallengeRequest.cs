/*
 * Request body answering a challenge in a session; Language defaults to "en".
 */
namespace Evolution.Webservice.RestModels
{
    public class AnswerChallengeRequest
    {
        public int UserId;
        public int SessionId;
        public bool Reply;
        public string Language = "en";
    }
}
