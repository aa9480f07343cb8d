// Stand-in for the PlayFab service: the in-memory accounts, statistics and reports the client API works on in this process.
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabBackend
    {
        internal static readonly List<Account> s_Accounts = new List<Account>();
        internal static readonly List<PlayerReport> s_Reports = new List<PlayerReport>();
        internal static Account s_Current;
        static long s_Sequence;

        static PlayFabBackend()
        {
            EngineHost.Resetting += Reset;
        }

        public static IReadOnlyList<PlayerReport> Reports { get { return s_Reports; } }

        public static void Reset()
        {
            s_Accounts.Clear();
            s_Reports.Clear();
            s_Current = null;
            s_Sequence = 0;
            PlayFabSettings.TitleId = null;
        }

        internal static Account Create()
        {
            Account account = new Account();
            // Ids follow only from the number of accounts, so after Reset the same ids come back
            // in the same order; the PlayFab service issues its own.
            account.PlayFabId = ((ulong)(s_Accounts.Count + 1) * 0x9E3779B97F4A7C15UL).ToString("X16");
            s_Accounts.Add(account);
            return account;
        }

        internal static Account Find(string playFabId)
        {
            return s_Accounts.Find(a => a.PlayFabId == playFabId);
        }

        internal static long NextSequence()
        {
            return ++s_Sequence;
        }

        internal class Account
        {
            public string PlayFabId;
            public string CustomId;
            public string FacebookToken;
            public string DisplayName;
            public string AvatarUrl;
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public readonly Dictionary<string, long> StatisticSequence = new Dictionary<string, long>();
            public readonly List<string> Friends = new List<string>();
        }
    }

    public class PlayerReport
    {
        public string ReporterId;
        public string ReporteeId;
        public string Comment;
    }
}
