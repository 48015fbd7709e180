/*
 * Ranking reply listing users with the caller's rank, the maximum rank and the city.
 */
using Evolution.Social;

namespace Evolution.Webservice.RestModels
{
    public class GetRankingListByCityResponse 
    {
        public UserRankElement[] Users;
        public int MyRank;
        public int MaxRank;
        public string City;
    }
}
