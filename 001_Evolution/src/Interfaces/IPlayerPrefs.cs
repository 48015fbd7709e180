/*
 * Contract for grouped preference values: load a group with a completion callback, set, read with
 * a default, and a change event.
 */
using System;

namespace Evolution.Interfaces
{
	public interface IPlayerPrefs  
	{
		event Action<PlayerPrefsChangedEventArgs> PlayerPrefChanged;
		void GetAll(string group, Action callback);
		void Set(string group, string key, string value);
		string Get(string key, string defaultValue = "");
	}
}
