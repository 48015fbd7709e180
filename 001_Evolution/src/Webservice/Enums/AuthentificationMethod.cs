/*
 * Chooses between standard credentials and Facebook sign-in.
 */
namespace Evolution.Webservice.Enums
{
	public enum AuthentificationMethod
	{
		Standard,
		Facebook
	}
}
