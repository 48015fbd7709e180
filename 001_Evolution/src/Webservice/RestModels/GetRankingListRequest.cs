/*
 * Request body with a user id and a Count of ranking entries.
 */
namespace Evolution.Webservice.RestModels
{
    public class GetRankingListRequest
    {
        public int Count;
        public int UserId;
    }
}
