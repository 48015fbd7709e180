/*
 * Registers and unregisters a device for notifications through the web service manager. Both
 * methods send the same request shape, filled with the device id, the OS id and the manager's
 * UserId, and differ only in the endpoint name. The optional callback receives true when the
 * response code is OK and false otherwise. Neither the response status nor its data is read.
 */
using System;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Newtonsoft.Json;

namespace Evolution.Webservice.Consumers
{
    public class NotificationConnectorService : WebConsumerBase, INotificationConnectorService
    {

        public void StoreServiceId(string deviceId, string osId, Action<bool> callBack = null)
        {
            EVODebug.GaltaRio.Logger.Info("Trying to store device id:" + deviceId);
            // UserId is taken from the manager at the moment of the call, not when the service was
            // built.
            _manager.Consume("RegisterForNotification", JsonConvert.SerializeObject(new RegisterForNotificationsGetRequest()
            {
                DeviceId = deviceId,
                Os = osId,
				UserId = _manager.UserId
            }), delegate (string json)
            {
                var response = JsonConvert.DeserializeObject<Web.WSResponse>(json);
                if (response.code == Web.StatusCode.OK)
                {
                    
                    if (callBack != null)
                        callBack(true);
                    return;
                }
                else
                {
                    
                    if (callBack != null)
                        callBack(false);
                }
            }, true);
        }

        /// <summary>
        /// Mirror of StoreServiceId for removal; unlike it, it logs nothing before sending.
        /// </summary>
        public void DeleteDeviceId(string deviceId, string osId, Action<bool> callBack = null)
        {
            _manager.Consume("UnregisterForNotification", JsonConvert.SerializeObject(new RegisterForNotificationsGetRequest()
            {
                DeviceId = deviceId,
                Os = osId,
				UserId = _manager.UserId
            }), delegate (string json)
            {
                var response = JsonConvert.DeserializeObject<Web.WSResponse>(json);
                if (response.code == Web.StatusCode.OK)
                {
                    if (callBack != null)
                        callBack(true);
                    return;
                }
                else
                {
                    if (callBack != null)
                        callBack(false);
                }
            }, true);
        }

        public NotificationConnectorService(IWebserviceManager manager) : base(manager)
        {
        }
    }
}
