/*
 * Stores or deletes a device's notification id for an operating system, reporting success through
 * an optional callback.
 */
using System;

namespace Evolution.Webservice.Interfaces
{
	public interface INotificationConnectorService  
	{
		void StoreServiceId(string deviceId, string osId, Action<bool> callBack = null);
		void DeleteDeviceId(string deviceId, string osId, Action<bool> callBack = null);
	}
}
