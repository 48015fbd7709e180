/*
 * Contract for a local store of string values addressed by group and key, with plain and try-style
 * reads, whole-group reads and a change event.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Interfaces
{
    public interface ILocalKeyValueStore  
    {
	    string GetValue(string group, string key);
		bool TryGetValue(string group, string key, out string value);
	    /// <summary>
	    /// overrideValue is true when the caller omits it.
	    /// </summary>
	    void SetValue(string group, string key, string value, bool overrideValue = true);
		Dictionary<string, string> GetGroupValues(string group);
		bool TryGetGroupValues(string group, out Dictionary<string, string> groupValues);
        event Action<string, string, string> ValueChanged;
    }
}
