/*
 * Zipcode change results; Invalid is 110, the same number as StatusCode.InvalidZipcode.
 */
namespace Evolution.Webservice.Enums
{
	public enum ZipcodeChangeCode
	{
		OK = 0,
		Invalid = 110,
		ChangeTooEarly = 111,
		ZIPCODE_INVALID = Invalid,
	}
}
