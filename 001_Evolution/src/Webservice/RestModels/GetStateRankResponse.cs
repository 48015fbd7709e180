/*
 * Rank reply that adds FederalState to the inherited MyRank and MaxRank.
 */
namespace Evolution.Webservice.RestModels 
{
    public class GetStateRankResponse : GetUserRankResponse
    {
        public string FederalState;
    }
}
