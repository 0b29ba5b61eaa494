// Stand-in for UnityEngine.PlayerPrefs (Unity engine): small saved settings, kept in
// playerprefs.txt under Application.persistentDataPath and written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>Saved key/value settings (int or string per key).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        /// <summary>The settings, read from the file on first use (one "type key value" line each, tab separated).</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string v = Regex.Unescape(p[2]);
                        _values[Regex.Unescape(p[1])] = p[0] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        /// <summary>Writes every setting to the file.</summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : "s";
                lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(string.Format(CultureInfo.InvariantCulture, "{0:R}", pair.Value)));
            }
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Forgets the loaded settings so the next use reads the file again (Engine.Reset).</summary>
        internal static void Reset() { _values = null; }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
    }
}
