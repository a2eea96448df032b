// Stand-in for Unity's PlayerPrefs (engine not available here): typed values kept in a text file in the user's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Each SetInt or SetFloat that changes a value rewrites the whole file at once, where Unity
    /// keeps changes in memory until Save or a normal quit.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "fps-game", "playerprefs.txt");
        static Dictionary<string, object> values;

        internal static void Unload() { values = null; }

        // One "key<TAB>type<TAB>value" line each; i = int, f = float, s = string.
        static Dictionary<string, object> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, object>();
            if (!File.Exists(file)) return values;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                if (p[1] == "i") values[p[0]] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[1] == "f") values[p[0]] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[p[0]] = v;
            }
            return values;
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value)
        {
            object old;
            if (Values().TryGetValue(key, out old) && old.Equals(value)) return; // the game sets some keys every frame
            Values()[key] = value;
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        internal static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values())
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(kv.Key + "\t" + type + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, lines);
        }
    }
}
