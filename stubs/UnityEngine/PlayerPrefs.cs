// Stand-in for Unity's PlayerPrefs (engine not rebuilt): kept in a file beside Application.persistentDataPath (as on
// the device, not inside the folder that clearing the cache empties), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath { get { return Application.persistentDataPath.TrimEnd(Path.DirectorySeparatorChar) + ".PlayerPrefs.json"; } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = FilePath;
                // Unlike Unity's store, which does not follow Application.persistentDataPath, a
                // changed path here drops the cached values and reads another file.
                if (prefs == null || loadedFrom != path)
                {
                    prefs = new Dictionary<string, object>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        var stored = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
                        foreach (var e in stored)
                            prefs[e.Key] = e.Value is long ? (object)(int)(long)e.Value : e.Value is double ? (object)(float)(double)e.Value : e.Value;
                    }
                }
                return prefs;
            }
        }

        /// <summary>Forgets the cache: the next call reads the file again.</summary>
        internal static void Reload() { prefs = null; }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value) { Prefs[key] = value; Save(); }

        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }
}
