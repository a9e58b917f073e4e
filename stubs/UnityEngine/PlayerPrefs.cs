// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload()
        {
            try { store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
            catch (JsonException e) { Debug.LogException(e); store = null; }
            store ??= new Store();
        }
        static Store Current
        {
            get { if (store == null) Reload(); return store; }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            DeleteKey(key, false);
            into[key] = value;
            // Each Set writes the whole store to disk straight away, unlike Unity, which keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }
        public static void SetInt(string key, int value) => Set(Current.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Current.floats, key, value);
        public static void SetString(string key, string value) => Set(Current.strings, key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Current.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Current.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Current.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Current.ints.ContainsKey(key) || Current.floats.ContainsKey(key) || Current.strings.ContainsKey(key);
        public static void DeleteKey(string key) => DeleteKey(key, true);
        static void DeleteKey(string key, bool save)
        {
            bool removed = Current.ints.Remove(key) | Current.floats.Remove(key) | Current.strings.Remove(key);
            // A removal here, like DeleteAll below, is written to the file at once, where Unity
            // waits for Save or a normal quit.
            if (removed && save) Save();
        }
        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}
