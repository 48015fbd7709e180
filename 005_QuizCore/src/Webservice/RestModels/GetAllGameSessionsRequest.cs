/*
 * Request and response bodies for GameSessionService's getallsessions call.
 */
namespace QuizCore.Webservice.RestModels
{
    class GetAllGameSessionsRequest
    {
        public string UserId;
        public string Language;
    }

    class GetAllGameSessionsResponse
    {
        public GameSessionResponse[] Sessions;
    }
}
