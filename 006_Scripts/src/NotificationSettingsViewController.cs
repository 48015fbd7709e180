/*
 * Forwards remote-notification registration and unregistration to the INotificationManager, which
 * is looked up in the ServiceContainer on every call.
 */
using Evolution;
using Evolution.Notifications;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class NotificationSettingsViewController : MonoBehaviour
{
	public void RegisterForNotification()
	{
		Singleton<ServiceContainer>.Instance.GetService<INotificationManager>().RegisterForRemoteNotification();
	}

	public void UnRegisterForNotification()
	{
		Singleton<ServiceContainer>.Instance.GetService<INotificationManager>().UnRegisterForRemoteNotification();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
