/*
 * Provides two static string-casing helpers, plus static lists shared by all callers for in-flight
 * web requests and translation jobs.
 */
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.Networking;

namespace I2.Loc
{
	public static class GoogleTranslation
	{
		#region Utility Functions

		public static string UppercaseFirst(string s)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;
			
			// Lowercases the whole string before raising the first char, so "hELLO" becomes
			// "Hello".
			char[] c = s.ToLower().ToCharArray();
			c[0] = char.ToUpper(c[0]);
			
			return new string(c);
		}
		
		public static string TitleCase(string s)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			// Follows the current culture's rules, and ToTitleCase leaves all-uppercase words as
			// they are, so "NASA rocks" becomes "NASA Rocks".
			return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase( s );
		}

		#endregion

		#region WWW Translation via Google
		static List<UnityEngine.Networking.UnityWebRequest> mCurrentTranslations = new List<UnityEngine.Networking.UnityWebRequest>();
		static List<TranslationJob> mTranslationJobs = new List<TranslationJob>();
		#endregion
	}
}
