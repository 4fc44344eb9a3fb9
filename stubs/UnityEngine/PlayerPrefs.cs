// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): saved settings, kept in memory and written through to PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Int values by key. Every change is written to the file at once, so the values
    /// outlive a run (and Engine.Reset); they are read again from the file when persistentDataPath changes.
    /// </summary>
    public static class PlayerPrefs {
        private const string FileName = "PlayerPrefs.txt";

        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static string loadedFrom;

        public static int GetInt(string key, int defaultValue = 0) {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Values()[key] = value;
            Save();
        }

        /// <summary> Writes every value to the file, one "i key value" line each. </summary>
        public static void Save() {
            var text = new StringBuilder();
            foreach (var pair in Values()) {
                text.Append("i\t").Append(Escape(pair.Key)).Append('\t').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            }
            File.WriteAllText(Path.Combine(loadedFrom, FileName), text.ToString());
        }

        /// <summary> The values for the current persistentDataPath, read from its file the first time. </summary>
        private static Dictionary<string, int> Values() {
            string folder = Application.persistentDataPath;
            if (folder == loadedFrom) return values;
            loadedFrom = folder;
            values.Clear();
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path)) return values;
            foreach (var line in File.ReadAllLines(path)) {
                var parts = line.Split('\t');
                if (parts.Length != 3 || parts[0] != "i") continue;
                values[Unescape(parts[1])] = int.Parse(parts[2], CultureInfo.InvariantCulture);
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
