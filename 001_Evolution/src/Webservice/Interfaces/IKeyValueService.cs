/*
 * Server-side key-value contract organised by group: add an int to a value, get, set, and read a
 * whole group, optionally for a given user id.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Webservice.Interfaces
{
    public interface IKeyValueService
    {
        void AddValue(string key, string group, int value, Action<string> callback = null);
        void GetValue(string key, string group, Action<string> callback);
        /// <summary>
        /// Parameters run key, value, group here but key, group, value in AddValue; Override is
        /// false when omitted.
        /// </summary>
        void SetValue(string key, string value, string group, bool Override = false, Action<string> callBack = null);
        void GetGroupValues(string group, Action<Dictionary<string, string>> callback);
        void GetGroupValues(int userId, string group, Action<Dictionary<string, string>> callback);
    }
}
