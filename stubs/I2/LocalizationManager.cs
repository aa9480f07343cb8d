// Stand-in for I2 Localization: English terms read from the game's Resources/I2Languages.csv (Key,English).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> s_Terms;

        static LocalizationManager() { EngineHost.Resetting += () => s_Terms = null; }

        /// <summary>
        /// Fixed at English here, unlike I2, where it follows the current language.
        /// </summary>
        public static string CurrentLanguageCode { get { return "en"; } }

        public static string CurrentRegionCode { get { return ""; } }

        public static string GetTermTranslation(
            string Term,
            bool FixForRTL = true,
            int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true,
            bool applyParameters = false,
            GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            if (s_Terms == null) s_Terms = LoadTerms();
            // FixForRTL, applyParameters and overrideLanguage are ignored, so parameters stay
            // unreplaced and every lookup reads English.
            return Term != null && s_Terms.TryGetValue(Term, out string translation) ? translation : null;
        }

        static Dictionary<string, string> LoadTerms()
        {
            var terms = new Dictionary<string, string>();
            TextAsset table = Resources.Load<TextAsset>("I2Languages");
            if (table == null)
            {
                Debug.LogWarning("I2 Localization: Resources/I2Languages.csv not found");
                return terms;
            }
            List<List<string>> rows = ParseCsv(table.text);
            if (rows.Count == 0) return terms;
            int english = rows[0].IndexOf("English");
            if (english < 1) english = 1;
            for (int i = 1; i < rows.Count; i++)
            {
                List<string> row = rows[i];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                terms[row[0]] = english < row.Count ? row[english] : "";
            }
            return terms;
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
