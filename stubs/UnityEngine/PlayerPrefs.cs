// Stand-in for Unity's PlayerPrefs: a key-value file under persistentDataPath, written on Save and on quit.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return s_Values;
            }
        }

        internal static void Reset() { s_Values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Newlines are stored as spaces because each entry is one line of the file, whereas
        /// Unity's PlayerPrefs keeps the string unchanged.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value.Replace("\n", " "); }

        public static int GetInt(string key) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0; }

        public static float GetFloat(string key) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; }

        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }

        public static void Save()
        {
            if (s_Values == null) return;
            File.WriteAllLines(FilePath, s_Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
