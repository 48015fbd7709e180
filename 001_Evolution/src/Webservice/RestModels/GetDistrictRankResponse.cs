/*
 * Rank reply that adds City to the inherited MyRank and MaxRank.
 */
namespace Evolution.Webservice.RestModels
{
    public class GetDistrictRankResponse : GetUserRankResponse
    {
        public string City;
    }
}
