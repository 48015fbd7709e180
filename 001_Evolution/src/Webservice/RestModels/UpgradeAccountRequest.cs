/*
 * A request model that names, by user id, the account to upgrade.
 */
namespace Evolution.Webservice.RestModels
{
    class UpgradeAccountRequest
    {
        public int UserId;
    }
}
