/*
 * Request body with the OS, a device id and the user id for notifications.
 */
namespace Evolution.Webservice.RestModels
{
    internal class RegisterForNotificationsGetRequest
    {
        public string Os;
        public string DeviceId;
        public int UserId;
    }
}
