// Stands in for UnityEngine.PlayerPrefs: kept in memory, persisted to a JSON file in the persistent data path.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StubEngine;

namespace UnityEngine
{
    /// <summary>
    /// Only string values exist in this stub, whereas Unity's PlayerPrefs also stores ints and
    /// floats and can delete keys.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string File => Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
                return store;
            }
        }

        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Data.Strings[key] = value;

        public static void Save()
        {
            if (store == null) return;
            Directory.CreateDirectory(Host.PersistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(store));
        }

        internal static void Reset() => store = null;
    }
}
