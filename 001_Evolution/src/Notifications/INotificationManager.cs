/*
 * Contract for registering and unregistering remote notifications, with an event raised on
 * registration.
 */
using System;

namespace Evolution.Notifications  
{
	public interface INotificationManager  
    {
		event Action OnRegistered;
		void RegisterForRemoteNotification();
        void UnRegisterForRemoteNotification();
	    bool CanRecieve();
    }
}
