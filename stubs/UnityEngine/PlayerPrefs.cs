// Stand-in for Unity's UnityEngine.PlayerPrefs: int/float/string values kept in <persistentDataPath>/playerprefs.txt
// (one "type<TAB>key<TAB>value" line each, with \\ \t \n \r escaped), loaded on first use and written on every
// change and on Save. Note for EngineLoop (h1a): EngineLoop.Reset() calls PlayerPrefs.Reload() so a test starts
// from what the file under the current GAME_DATA_DIR holds (or empty when there is none).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Read();
                return values;
            }
        }

        internal static void Reload()
        {
            lock (gate) Read();
        }

        static void Read()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }

        public static void Save()
        {
            lock (gate) Write();
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, sb.ToString());
            File.Move(tmp, FilePath, true);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every change is written to the file at once here, unlike Unity, which keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            lock (gate)
            {
                Values[key] = value;
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key)
        {
            lock (gate) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) if (Values.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Write();
            }
        }
    }
}
