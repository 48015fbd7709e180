/*
 * Request body naming a session, a language and the requesting user.
 */
namespace Evolution.Webservice.RestModels
{
    internal class GetSessionRequest
    {
        public int SessionId;
        public string Language;
        public int UserId;
    }
}
