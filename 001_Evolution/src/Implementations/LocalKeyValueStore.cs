/*
 * Keeps string values in memory in a two-level map of group, then key, and mirrors the whole map
 * to a JSON file under Application.persistentDataPath. The constructor loads the file once, and
 * reads never touch the disk afterwards. Each SetValue that adds or changes an entry raises
 * ValueChanged and then rewrites the entire file. When the group or key is missing, the getters
 * return null or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evolution.Interfaces;

namespace Evolution.Implementations
{
    /// <summary>
    ///     Simple key value store, that saves the given values on each "SetValue" call.
    /// </summary>
    public class LocalKeyValueStore : ILocalKeyValueStore
    {
        private readonly string _path;
        private readonly ISerializer _serializer;
        private Action<string, string, string> _valueChanged;
        /// <summary>
        /// The outer key is the group and the inner key is the entry key. Load replaces this whole
        /// instance with the map read from the file.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _values = new Dictionary<string, Dictionary<string, string>>();

        public LocalKeyValueStore(string path, ISerializer serializer)
        {
            _path = path;
            _serializer = serializer;
            Load();
        }

        private void OnValueChanged(string group, string key, string value)
        {
            var handler = _valueChanged;
            if (handler != null) _valueChanged(group, key, value);
        }

        public string GetValue(string group, string key)
        {
            Dictionary<string, string> result;
            if (_values.TryGetValue(group, out result))
            {
                string value;
                if (result.TryGetValue(key, out value))
                    return value;
            }
            return null;
        }

        public bool TryGetValue(string group, string key, out string value)
        {
            value = null;
            Dictionary<string, string> result;
            if (!_values.TryGetValue(group, out result))
                return false;
            else
                return result.TryGetValue(key, out value);

        }

        /// <summary>
        /// With overrideValue false, an existing key is left unchanged and the method returns
        /// before the event and the save. A new group or a new key is always added.
        /// </summary>
        public void SetValue(string group, string key, string value, bool overrideValue = true)
        {
            if (!_values.ContainsKey(group))
            {
                _values.Add(group, new Dictionary<string, string>());
                _values[group].Add(key, value);
            }
            else if (!_values[group].ContainsKey(key))
            {
                _values[group].Add(key, value);
            }
            else if (overrideValue)
            {
                _values[group][key] = value;
            }
            else return;

            // Listeners are notified before the file is written, so they still run if Save throws.
            OnValueChanged(group, key, value);
            Save();
        }

        /// <summary>
        /// Returns the stored inner dictionary itself, not a copy, or null if the group is absent.
        /// Edits made through it raise no event and reach the disk only with a later SetValue.
        /// </summary>
        public Dictionary<string, string> GetGroupValues(string group)
        {
            Dictionary<string, string> dict;
            _values.TryGetValue(group, out dict);
            return dict;
        }

        public bool TryGetGroupValues(string group, out Dictionary<string, string> groupValues)
        {
            return _values.TryGetValue(group, out groupValues);
        }

        public event Action<string, string, string> ValueChanged
        {
            add
            {
                _valueChanged += value;
            }
            remove
            {
                _valueChanged -= value;
            }
        }

        private void Save()
        {
            var text = _serializer.Serialize(_values);
                    
            var path = Path.Combine(Application.persistentDataPath, _path);
            // The old file is deleted and then recreated, so only the newly serialized map
            // remains.
            if (File.Exists(path))
                File.Delete(path);

            using (var stream = new FileStream(path, FileMode.Create))
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
        }

        private void Load()
        {
            var path = Path.Combine(Application.persistentDataPath, _path);

            if (!File.Exists(path))
                return;

            // A read or parse failure is only logged, and the store keeps the empty map it started
            // with.
            try
            {
                using (var reader = new StreamReader(path))
                {
                    var text = reader.ReadToEnd();

                    _values = _serializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(text);
                    reader.Close();
                }
            }
            catch(Exception ex)
            {
                Debug.LogError(ex);
                Debug.LogError("Failed to load file!");
            }
        }

        public override string ToString()
        {
            // Returns only the first entry of the first non-empty group, not a listing of all
            // values.
            foreach (var kvp in _values)
                foreach (var v in kvp.Value)
                    return $"Group: {kvp.Key} : Key - {v.Key} : {v.Value}";

            return "No values found!";
        }
    }
}
