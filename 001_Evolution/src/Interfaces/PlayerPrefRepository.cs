/*
 * Stores objects of T as JSON under PlayerPrefs keys made of a prefix and an integer id, and keeps
 * a JSON index of id to key under its own key so the set can be listed after a restart. The index
 * is loaded in the constructor and rewritten after each Store and Remove. GetAll also drops ids
 * whose stored data no longer deserializes.
 */
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;
using Newtonsoft.Json;

namespace Evolution.Interfaces
{
    public class PlayerPrefRepository<T> : IRepository<T>
    {
        private readonly string _keyPrefix;
        /// <summary>
        /// Maps an id to its full PlayerPrefs key, e.g. id 3 with the default prefix to
        /// KeyValueStore_3.
        /// </summary>
        private Dictionary<int, string> _indices = new Dictionary<int, string>();
        private readonly string IndexKey;

        public PlayerPrefRepository(string keyPrefix = "KeyValueStore_")
        {
            _keyPrefix = keyPrefix;
            IndexKey = "Indices" + keyPrefix;
                
            var jsonData = PlayerPrefs.GetString(IndexKey, "");
            var keyVals = JsonConvert.DeserializeObject<Dictionary<int, string>>(jsonData);
            // If nothing deserializes, the empty index stays.
            if (keyVals != null) _indices = keyVals;
        }

        public IEnumerable<T> GetAll()
        {
            var idsToRemove = new List<int>();
            var items = new List<T>();

            foreach (var valuePair in _indices)
            {
                var jsonData = PlayerPrefs.GetString(valuePair.Value);
                var t = JsonConvert.DeserializeObject<T>(jsonData);
                // Entries that come back null are removed after the loop, since the index cannot
                // be changed while it is being enumerated.
                if (t == null)
                {
                    idsToRemove.Add(valuePair.Key);
                    continue;
                }

                items.Add(t);
            }

            foreach (var index in idsToRemove)
            {
                Remove(index);
            }

            return items;
        }

        public void Store(int id, T t)
        {
            var serializedData = JsonConvert.SerializeObject(t);
            PlayerPrefs.SetString(_keyPrefix + id, serializedData);
            PlayerPrefs.Save();
            if (!_indices.ContainsKey(id))
                _indices.Add(id, _keyPrefix + id);
            StoreIndices();
        }

        /// <summary>
        /// Takes the lowest unused id: with ids 0, 1 and 3 taken it stores under 2.
        /// </summary>
        public void Store(T t)
        {
            var id = 0;
            while (_indices.ContainsKey(id))
                id++;
            Store(id, t);
        }

        public T Get(int id)
        {
            var storedData = PlayerPrefs.GetString(_keyPrefix+id);
            return JsonConvert.DeserializeObject<T>(storedData);
        }

        public void Clear()
        {
            foreach (var keyval in _indices)
            {
                PlayerPrefs.DeleteKey(keyval.Value);
            }

            _indices = new Dictionary<int, string>();
            PlayerPrefs.DeleteKey(IndexKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the stored object before deleting its key, so the caller gets the removed item
        /// back.
        /// </summary>
        public T Remove(int id)
        {
            var storedData = PlayerPrefs.GetString(_keyPrefix+id);
            var objWithKeyRemoved = JsonConvert.DeserializeObject<T>(storedData);
            PlayerPrefs.DeleteKey(_keyPrefix+id);
            _indices.Remove(id);

            StoreIndices();
            return objWithKeyRemoved;
        }

        private void StoreIndices()
        {
            PlayerPrefs.SetString(IndexKey, JsonConvert.SerializeObject(_indices));
        }
    }
}
