// Stands in for UnityEngine.Resources: text files under the data folder's Resources/, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using StubEngine;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((path, systemTypeInstance), out var o) && o != null) return o;
            // Other asset types, except components and GameObjects, come back blank for any path,
            // whereas Unity gives null where no asset exists.
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                var file = Path.Combine(Host.DataFolder, "Resources", path);
                var dir = Path.GetDirectoryName(file);
                var found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*") : new string[0];
                if (found.Length > 0) o = new TextAsset(File.ReadAllText(found[0]));
            }
            else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(GameObject))
                o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            return loaded[(path, systemTypeInstance)] = o;
        }

        /// <summary>
        /// Finishes at once without unloading anything.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };

        internal static void Reset() => loaded.Clear();
    }
}
