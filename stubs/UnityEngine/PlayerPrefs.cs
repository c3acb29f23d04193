// Stand-in for UnityEngine.PlayerPrefs: kept in memory; when the host sets a file, loaded from it at once and written
// on Save() and on quit, so that a saved game outlives the run as on a device. One "key<TAB>kind<TAB>value" a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> _values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string _file;

        public static void UseFile(string path)
        {
            _file = path;
            _values.Clear();
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string value = Unescape(parts[2]);
                if (parts[1] == "int")
                    _values[parts[0]] = int.Parse(value, CultureInfo.InvariantCulture);
                else
                    _values[parts[0]] = value;
            }
        }

        public static void Save()
        {
            if (_file == null)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in _values)
            {
                string kind = kv.Value is int ? "int" : "string";
                sb.Append(kv.Key).Append('\t').Append(kind).Append('\t')
                  .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(_file, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        /// <summary>
        /// Only ints and strings are kept, so a saved file holds these two kinds alone. Unity's
        /// PlayerPrefs also stores floats with SetFloat and GetFloat.
        /// </summary>
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value ?? string.Empty; }

        // Host hook: every key with its value, for the player's "prefs" command.
        public static IEnumerable<KeyValuePair<string, object>> All() { return _values; }

        internal static void Reset()
        {
            _values.Clear();
            _file = null;
        }
    }
}
