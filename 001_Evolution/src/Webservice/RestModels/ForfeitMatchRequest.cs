/*
 * Request body naming the user and the session of a match to forfeit.
 */
namespace Evolution.Webservice.RestModels
{
    public class ForfeitMatchRequest
    {
        public int UserId;
        public int SessionId;
    }
}
