/*
 * Request body that ChangeZipcode builds from the manager's UserId and the new country and
 * zipcode.
 */
namespace Evolution.Webservice.RestModels
{
    internal class ChangeZipcodeRequest
    {
        public int UserId;
        public string Country;
	    public string Zipcode;

	    public ChangeZipcodeRequest(int userId, string country, string zipcode)
	    {
		    UserId = userId;
		    Country = country;
		    Zipcode = zipcode;
	    }
    }
}
