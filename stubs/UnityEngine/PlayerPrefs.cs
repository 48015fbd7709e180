// Stands in for the Unity engine: PlayerPrefs kept as a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }
        internal static bool _loaded, _frozen;
        static Data _data = new Data();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Data D { get { if (!_loaded) Load(); return _data; } }

        internal static void Load()
        {
            _loaded = true;
            _data = new Data();
            try { if (File.Exists(FilePath)) _data = JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) ?? _data; }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
        }
        static void Remove(string key) { D.Strings.Remove(key); D.Ints.Remove(key); D.Floats.Remove(key); }

        /// <summary>
        /// Each setter writes the whole file through Save at once, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Remove(key); D.Strings[key] = value ?? ""; Save(); }
        public static void SetInt(string key, int value) { Remove(key); D.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); D.Floats[key] = value; Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => D.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => D.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => D.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => D.Strings.ContainsKey(key) || D.Ints.ContainsKey(key) || D.Floats.ContainsKey(key);
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { _data = new Data(); _loaded = true; Save(); }
        public static void Save()
        {
            if (_frozen) return;
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
        }
    }
}
