/*
 * Supplies the category id-to-key table by reading a text asset from Resources and deserializing
 * it with the injected serializer. Every Get call reloads and parses the file; nothing is cached.
 */
using System.Collections.Generic;
using Evolution;
using UnityEngine;

namespace QuizCore
{
    public class JsonCategoryProvider : Interfaces.ICategoryProvider
    {
        private readonly string _path;
        private readonly ISerializer _serializer;

        public JsonCategoryProvider(string path, ISerializer serializer)
        {
            _path = path;
            _serializer = serializer;
        }

        public Dictionary<int, string> Get()
        {
            return Load();
        }

        private Dictionary<int, string> Load()
        {
            var categories = Resources.Load<TextAsset>(_path);
            // A missing asset and a deserialization failure both log the problem and return null
            // instead of throwing.
            if (categories == null)
            {
                Debug.LogError("Failed to load text file at path: " + _path);
                return null;
            }

            Dictionary<int, string> deserializeObject = null;

            try
            {
                // The content must deserialize as a dictionary with integer keys and string
                // values.
                deserializeObject = _serializer.Deserialize<Dictionary<int, string>>(categories.text);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Unable to deserialize file content");
                Debug.LogError(ex);
                Debug.LogError("Failed to load categories!");
                return null;
            }

            return deserializeObject;
        }
    }
}
