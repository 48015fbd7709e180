/*
 * Stores items of type T in Unity PlayerPrefs, one serialized string per integer id under the key
 * prefix+id. A separate "Indices"+prefix entry holds the id → key map as JSON. That index is read
 * once in the constructor and rewritten after each Store or Remove. Items use the injected
 * ISerializer (JsonDotNetSerializer by default), but the index always uses Newtonsoft.Json
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evolution.Interfaces
{
    public class PlayerPrefRepositoryS<T> : IRepository<T>
    {
        private readonly string _indexKey;
        private readonly string _keyPrefix;
        private readonly ISerializer _serializer;
        private Dictionary<int, string> _indices = new Dictionary<int, string>();

        public PlayerPrefRepositoryS(string keyPrefix = "KeyValueStore_", ISerializer serializer = null)
        {
            _keyPrefix = keyPrefix;
            _serializer = serializer;

            if (_serializer == null)
                _serializer = new JsonDotNetSerializer();

            _indexKey = "Indices" + keyPrefix;
            var indexString = PlayerPrefs.GetString(_indexKey, "");
            // A missing index entry reads as "", which JsonConvert turns into null, so the null
            // check keeps the empty dictionary.
            var indices = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, string>>(indexString);

            if (indices != null)
                _indices = indices;
        }

        /// <summary>
        /// Returns the lowest non-negative id that is not in the index. For example, with ids 0, 1
        /// and 3 stored, it returns 2.
        /// </summary>
        private int GetUniqueId()
        {
            var i = 0;

            while (_indices.ContainsKey(i))
            {
                i++;
            }

            return i;
        }

        private void StoreIndices()
        {
            PlayerPrefs.SetString(_indexKey, Newtonsoft.Json.JsonConvert.SerializeObject(_indices));
        }

        public T Remove(int id)
        {
            var dataString = PlayerPrefs.GetString(_keyPrefix + id);
            var data = _serializer.Deserialize<T>(dataString);
            PlayerPrefs.DeleteKey(_keyPrefix + id);
            _indices.Remove(id);
            StoreIndices();
            return data;
        }

        public IEnumerable<T> GetAll()
        {
            var idsToRemove = new List<int>();
            var list = new List<T>();

            foreach (var kvp in _indices)
            {
                // Reads through the key stored in the index rather than rebuilding prefix+id.
                var data = PlayerPrefs.GetString(kvp.Value);
                var deserialized = _serializer.Deserialize<T>(data);

                // Entries that no longer deserialize to a non-null value are only collected here.
                // They are removed after the loop, because removing from _indices while
                // enumerating it would throw.
                if (deserialized == null)
                {
                    idsToRemove.Add(kvp.Key);
                }
                else
                    list.Add(deserialized);
            }

            foreach (var id in idsToRemove)
            {
                Remove(id);
            }

            return list;
        }

        public void Store(int id, T t)
        {
            var data = _serializer.Serialize(t);
            PlayerPrefs.SetString(_keyPrefix + id, data);
            PlayerPrefs.Save();

            if (!_indices.ContainsKey(id))
                _indices.Add(id, _keyPrefix + id);

            StoreIndices();
        }

        /// <summary>
        /// A fresh id is assigned but not returned, so the item can later be reached only through
        /// GetAll.
        /// </summary>
        public void Store(T t)
        {
            var id = GetUniqueId();

            var data = _serializer.Serialize(t);
            PlayerPrefs.SetString(_keyPrefix + id, data);
            PlayerPrefs.Save();

            if (!_indices.ContainsKey(id))
                _indices.Add(id, _keyPrefix + id);

            StoreIndices();
        }

        public T Get(int id)
        {
            var dataString = PlayerPrefs.GetString(_keyPrefix + id);
            return _serializer.Deserialize<T>(dataString);
        }

        /// <summary>
        /// Deletes each indexed key, then the index entry itself, and flushes to disk once at the
        /// end.
        /// </summary>
        public void Clear()
        {
            foreach (var kvp in _indices)
            {
                PlayerPrefs.DeleteKey(kvp.Value);
            }

            _indices = new Dictionary<int, string>();
            PlayerPrefs.DeleteKey(_indexKey);
            PlayerPrefs.Save();
        }
    }
}
