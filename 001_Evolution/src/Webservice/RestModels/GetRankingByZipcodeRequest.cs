/*
 * Request body with a user id plus zipcode and country for a ranking.
 */
namespace Evolution.Webservice.RestModels {
    public class GetRankingByZipcodeRequest {
        public int UserId;
        public string Zipcode;
        public string Country;
    }
}
