/*
 * Request body set through the constructor with a user id, a zipcode and a Count of entries; the
 * zipCode argument fills Zipcode.
 */
namespace Evolution.Webservice.RestModels {
    public class GetRankingStateListRequest {
	    public int UserId;
	    public string Zipcode;
	    public int Count;

	    public GetRankingStateListRequest(int userId, string zipCode, int count) {
		    UserId = userId;
		    Zipcode = zipCode;
		    Count = count;
	    }
    }
}
