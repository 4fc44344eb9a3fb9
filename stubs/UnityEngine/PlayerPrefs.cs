// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): saved settings, kept in memory and written through to PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Int, float and string values by key. Every change is written to the file at once, so the values
    /// outlive a run (and Engine.Reset); they are read again from the file when persistentDataPath changes.
    /// </summary>
    public static class PlayerPrefs {
        private const string FileName = "PlayerPrefs.txt";

        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        public static int GetInt(string key, int defaultValue = 0) {
            object value;
            return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            object value;
            return Values().TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            object value;
            return Values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Values()[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value) {
            Values()[key] = value;
            Save();
        }

        public static void SetString(string key, string value) {
            Values()[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key) {
            return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key) {
            if (Values().Remove(key)) Save();
        }

        public static void DeleteAll() {
            Values().Clear();
            Save();
        }

        /// <summary> Writes every value to the file, one "type key value" line each. </summary>
        public static void Save() {
            var text = new StringBuilder();
            foreach (var pair in Values()) {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float
                    ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
                    : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(Path.Combine(loadedFrom, FileName), text.ToString());
        }

        /// <summary> The values for the current persistentDataPath, read from its file the first time. </summary>
        private static Dictionary<string, object> Values() {
            string folder = Application.persistentDataPath;
            if (folder == loadedFrom) return values;
            loadedFrom = folder;
            values.Clear();
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path)) return values;
            foreach (var line in File.ReadAllLines(path)) {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else values[key] = value;
            }
            return values;
        }

        private static string Escape(string s) {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s) {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] != '\\' || i + 1 == s.Length) {
                    result.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return result.ToString();
        }
    }
}
