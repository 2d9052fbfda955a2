// Stand-in for the Unity engine: PlayerPrefs, kept in <persistentDataPath>/playerprefs.txt.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's string PlayerPrefs, kept as escaped key=value lines and reloaded when the
    /// file path changes.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                string f = FilePath;
                if (values != null && loadedFrom == f) return values;
                values = new Dictionary<string, string>();
                loadedFrom = f;
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }

        /// <summary>The stored value, "" for a missing key.</summary>
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";

        /// <summary>
        /// Each call rewrites the whole file at once, while Unity keeps changes until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            var sb = new StringBuilder();
            foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
            }
            return sb.ToString();
        }
    }
}
