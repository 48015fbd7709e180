/*
 * Ranking reply listing users with the caller's rank, the maximum rank and the federal state.
 */
using Evolution.Social;

namespace Evolution.Webservice.RestModels
{
    public class GetRankingStateListResponse 
    {
        public UserRankElement[] Users;
        public int MyRank;
        public int MaxRank;
        public string FederalState;
    }
}
