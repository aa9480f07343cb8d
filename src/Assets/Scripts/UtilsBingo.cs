/*
 * Static helpers for the game: System.Text.Json with public fields included, Unity key-down
 * checks, locale lookup, chat masking, a month-and-day table lookup, hex colours, UI selection,
 * en-US parsing and prices in minor units. Apart from ci and two read-only tables, it keeps no
 * state.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public static class UtilsBingo
{
    public delegate void ShareTextCallback();

    /// <summary>
    /// This field is public and writable, and every parse below uses it, so floats read with a dot
    /// as the decimal point whatever the device locale.
    /// </summary>
    public static CultureInfo ci = new CultureInfo("en-US");

    private static readonly string[] offensiveWords = { "fuck", "shit", "bitch", "asshole", "bastard", "cunt", "dick", "puta", "mierda", "cabron", "gilipollas" };

    /// <summary>
    /// One row per month: the month's number and the last day that still maps to that month's first
    /// result in GetSignByDate.
    /// </summary>
    private static readonly int[,] signsEnd = { { 1, 19 }, { 2, 18 }, { 3, 20 }, { 4, 19 }, { 5, 20 }, { 6, 20 }, { 7, 22 }, { 8, 22 }, { 9, 22 }, { 10, 22 }, { 11, 21 }, { 12, 21 } };

    public class Serializer
    {
        /// <summary>
        /// IncludeFields adds public fields, and the resolver modifier then removes some members
        /// from every serialized type.
        /// </summary>
        private readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SkipNotSerialized } }
        };

        public string SerializeObject(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        private static void SkipNotSerialized(JsonTypeInfo typeInfo)
        {
            // Walks backwards so that RemoveAt never shifts an entry not yet visited. Fields
            // marked NonSerialized and arrays of rank above one are removed, so they are neither
            // written nor read.
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo property = typeInfo.Properties[i];
                bool notSerialized = property.AttributeProvider is FieldInfo field && field.IsDefined(typeof(NonSerializedAttribute), false);
                if (notSerialized || (property.PropertyType.IsArray && property.PropertyType.GetArrayRank() > 1))
                {
                    typeInfo.Properties.RemoveAt(i);
                }
            }
        }
    }

    public static bool IsTV()
    {
        return false;
    }

    public static bool IsKeyEscape()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    public static bool IsKeyDownEnter()
    {
        return Input.GetKeyDown(KeyCode.Return);
    }

    public static bool IsKeyDownLeft()
    {
        return Input.GetKeyDown(KeyCode.LeftArrow);
    }

    public static bool IsKeyDownRight()
    {
        return Input.GetKeyDown(KeyCode.RightArrow);
    }

    public static string GetLangCode()
    {
        return LocalizationManager.CurrentLanguageCode;
    }

    /// <summary>
    /// Returns the index of the AudioLocalizations entry that matches the current language code, or
    /// 0 when none matches.
    /// </summary>
    public static int GetLocaleInt()
    {
        AudioLocalization[] locales = Singleton<InfoController>.Instance.GameInfo.AudioLocalizations;
        for (int i = 0; i < locales.Length; i++)
        {
            if (locales[i].locale.Equals(GetLangCode()))
            {
                return i;
            }
        }
        return 0;
    }

    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public static string GetPrivacyPolicyLink()
    {
        return "https://www.game.example/privacy-policy/";
    }

    public static void ShareText(string title, string text, string imageUrl, ShareTextCallback callback)
    {
        FacebookController.FeedShareOrLogin(title, text, imageUrl, "https://www.facebook.com/luabingo/", callback);
    }

    public static string ModerateString(string text)
    {
        foreach (string word in offensiveWords)
        {
            // Regex.Escape makes each word literal. Matches in any letter case, even inside longer
            // words, become as many asterisks as the word has letters.
            text = Regex.Replace(text, Regex.Escape(word), new string('*', word.Length), RegexOptions.IgnoreCase);
        }
        return text;
    }

    public static int GetSignByDate(int day, int month)
    {
        // For day 25 of month 3, (3+8)%12 gives 11, and because 25 is past the table's 20 for
        // month 3, the result wraps to 0.
        int sign = (month + 8) % 12;
        if (day > signsEnd[month - 1, 1])
        {
            sign = (sign + 1) % 12;
        }
        return sign;
    }

    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        uint rgb;
        // Only six hex digits after the leading # are accepted, and anything else gives white.
        // #FF8000 gives red 1, green 128/255 and blue 0, with alpha always 1.
        if (hex.Length != 6 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
        {
            return Color.white;
        }
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }

    public static void SelectIfNotActiveSelected(GameObject selected)
    {
        GameObject current = EventSystem.current.currentSelectedGameObject;
        // An active selection is left alone; only a missing or inactive one is replaced.
        if (current == null || !current.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(selected);
        }
    }

    public static Serializer GetSerializer()
    {
        return new Serializer();
    }

    public static DateTime Parse2DateTime(string date)
    {
        return DateTime.Parse(date, ci);
    }

    public static float Parse2Float(string number)
    {
        return float.Parse(number, ci);
    }

    public static int ToLowestDenomination(string isoCurrencyCode, decimal amount)
    {
        // These five currencies are rounded to whole units, and all others are scaled by 100
        // first, so USD 4.99 becomes 499 and JPY 120 stays 120. Math.Round rounds halves to even.
        switch (isoCurrencyCode)
        {
            case "JPY":
            case "KRW":
            case "CLP":
            case "VND":
            case "ISK":
                return (int)Math.Round(amount);
        }
        return (int)Math.Round(amount * 100);
    }
}
