/*
 * Request body carrying a lookup string, sent under the lowercase key lookupString.
 */
namespace Evolution.Webservice.RestModels {
    public class FindFriendGetRequest{
		public string lookupString;
    }
}
