/*
 * Selects between standard authentication and Facebook authentication.
 */
namespace Evolution.UI.ViewControllers
{
    public enum AuthentificationMethod
    {
        Standard,
        Facebook
    }
}
