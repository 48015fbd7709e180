/*
 * Mirrors string settings between local PlayerPrefs and a remote key-value service and raises
 * PlayerPrefChanged for each write. Set writes locally, saves, pushes the value to the service
 * under its group, then notifies; GetAll fetches a group from the service and copies it into
 * PlayerPrefs. Groups only travel to the service and into the event: PlayerPrefs keys ignore them,
 * so the same key in two groups shares one local slot.
 */
using System.Collections.Generic;
using Evolution.Interfaces;
using UnityEngine;
using Evolution.Webservice.Interfaces;

/// <summary>
/// OldValue is null when the key had no local value before the write.
/// </summary>
public struct PlayerPrefsChangedEventArgs
{
    public string Group { get; private set; }
    public string Key { get; private set; }
    public string OldValue { get; private set; }
    public string NewValue { get; private set; }

    public PlayerPrefsChangedEventArgs(string group, string key, string oldValue, string newValue) : this()
    {
        this.Group = group;
        this.Key = key;
        this.OldValue = oldValue;
        this.NewValue = newValue;
    }
}

namespace Evolution.Implementations
{
    public class SFPlayerPrefs: IPlayerPrefs
    {
        private readonly IKeyValueService _keyValueService;
        private System.Action<PlayerPrefsChangedEventArgs> _playerPrefChanged;

        public event System.Action<PlayerPrefsChangedEventArgs> PlayerPrefChanged
        {
            add { this._playerPrefChanged += value; }
            remove { this._playerPrefChanged -= value; }
        }

        public SFPlayerPrefs(IKeyValueService keyValueService)
        {
            this._keyValueService = keyValueService;
        }

        public void GetAll(string group, System.Action callback)
        {
            this._keyValueService.GetGroupValues(group, (dictionary) => this.OnPlayerPrefsReceived(group, dictionary, callback));
        }

        /// <summary>
        /// The event fires on every call, even when the value is unchanged.
        /// </summary>
        public void Set(string group, string key, string value)
        {
            var oldValue = PlayerPrefs.GetString(key, null);
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
            this._keyValueService.SetValue(key, value, group, true, null);
            this._playerPrefChanged?.Invoke(new PlayerPrefsChangedEventArgs(group, key, oldValue, value)); 
        }

        private void OnPlayerPrefsReceived(string group, Dictionary<string, string> dictionary, System.Action callback)
        {
            // The callback runs after the received values are applied and their events raised.
            if (dictionary == null)
            {
                callback?.Invoke();
                return;
            }
            foreach (var item in dictionary)
            {  
                var oldValue = PlayerPrefs.GetString(item.Key, null);
                PlayerPrefs.SetString(item.Key, item.Value);
                // Unlike Set, received values raise the event only when they differ from the local
                // copy.
                if (oldValue != item.Value)
                    this._playerPrefChanged?.Invoke(new PlayerPrefsChangedEventArgs(group, item.Key, oldValue, item.Value));
            }
            PlayerPrefs.Save();
            callback?.Invoke();
        }

        /// <summary>
        /// Reads only the local copy; call GetAll first to pick up server values.
        /// </summary>
        public string Get(string key, string defaultValue = "") {
            return PlayerPrefs.GetString(key, defaultValue);
        }
    }
}
