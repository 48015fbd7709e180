/*
 * Base rank reply with MyRank and MaxRank, extended by the district and state variants.
 */
namespace Evolution.Webservice.RestModels
{
    public class GetUserRankResponse
    {
        public int MaxRank;
        public int MyRank;
    }
}
