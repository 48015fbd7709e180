/*
 * Registers and unregisters the Android device for remote push messages by calling static methods
 * on a Java plugin class. Init must run first: it supplies the connector, the package name used to
 * find the plugin class, and the cloud project id sent at registration. RegisterAndroidDevice and
 * UnregisterDevice take a device id and store or delete it with the connector under the "ANDROID"
 * tag. Storing an id also raises OnRegistered.
 */
using System;
using Evolution.Notifications;
using Evolution.Webservice.Interfaces;
using UnityEngine;

public class AndroidNotificationService : MonoBehaviour, INotificationManager
{
    private INotificationConnectorService _connector;
    private string _googleCloudMessageProjectId;
    private string _packageName;
    private AndroidJavaObject _playerActivityContext;

    #region INotificationManager implementation
    public event Action OnRegistered;

    /// <summary>
    /// Receives the device id from native code, stores it with the connector under the "ANDROID"
    /// platform tag and tells the subscribers.
    /// </summary>
    public void RegisterAndroidDevice(string rID)
    {
        Debug.Log("DeviceToken: " + rID);
        _connector.StoreServiceId(rID, "ANDROID");
        if (OnRegistered != null)
            OnRegistered();
    }

    public void UnregisterDevice(string rID)
    {
        Debug.Log("Unregister DeviceToken: " + rID);
        _connector.DeleteDeviceId(rID, "ANDROID");
    }

    public void Init(INotificationConnectorService connector, string packageName, string cloudId)
    {
        _packageName = packageName;
        _googleCloudMessageProjectId = cloudId;
        _connector = connector;
    }

    public void RegisterForRemoteNotification()
    {
        // In the editor there is no Android runtime to call, so nothing happens.
        if (Application.isEditor)
            return;

        // The current activity is looked up once and cached for later calls.
        if (_playerActivityContext == null)
        {
            var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _playerActivityContext = actClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // Relies on Init having run, because the class name is the package name plus
        // ".GCMRegistration".
        var classPlugin = new AndroidJavaClass(_packageName + ".GCMRegistration");
        classPlugin.CallStatic("RegisterDevice", _playerActivityContext, _googleCloudMessageProjectId);
    }

    public void UnRegisterForRemoteNotification()
    {
        if (Application.isEditor)
            return;

        if (_playerActivityContext == null)
        {
            var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _playerActivityContext = actClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        var classPlugin = new AndroidJavaClass(_packageName + ".GCMRegistration");
        classPlugin.CallStatic("UnregisterDevice", _playerActivityContext);
    }

    public bool CanRecieve()
    {
         return false;
    }

    #endregion
}
