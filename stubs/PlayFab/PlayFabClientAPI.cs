// Stand-in for the PlayFab client SDK: an in-memory backend in this process; callbacks are called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using Account = PlayFab.PlayFabBackend.Account;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (string.IsNullOrEmpty(request.CustomId))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "CustomId is required");
                return;
            }
            Account account = PlayFabBackend.s_Accounts.Find(a => a.CustomId == request.CustomId);
            Login(account, request.CreateAccount, resultCallback, errorCallback, a => a.CustomId = request.CustomId);
        }

        /// <summary>
        /// Any non-empty token is accepted and the token string itself serves as the account key,
        /// whereas PlayFab checks the token with Facebook and keys the account on the Facebook
        /// user.
        /// </summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (string.IsNullOrEmpty(request.AccessToken))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
                return;
            }
            Account account = PlayFabBackend.s_Accounts.Find(a => a.FacebookToken == request.AccessToken);
            Login(account, request.CreateAccount, resultCallback, errorCallback, a => a.FacebookToken = request.AccessToken);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.AccessToken))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
                return;
            }
            Account other = PlayFabBackend.s_Accounts.Find(a => a != me && a.FacebookToken == request.AccessToken);
            if (other != null)
            {
                if (request.ForceLink != true)
                {
                    Fail(errorCallback, PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another player");
                    return;
                }
                other.FacebookToken = null;
            }
            me.FacebookToken = request.AccessToken;
            resultCallback?.Invoke(new LinkFacebookAccountResult());
        }

        /// <summary>
        /// Gives this machine's UTC clock, not the server's time as PlayFab does.
        /// </summary>
        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Current(errorCallback) == null)
            {
                return;
            }
            resultCallback?.Invoke(new GetTimeResult { Time = DateTime.UtcNow });
        }

        /// <summary>
        /// Every logged-in call fails here with CloudScriptNotFound and no function runs, whereas
        /// PlayFab runs the named function on the title's server.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Current(errorCallback) == null)
            {
                return;
            }
            Fail(errorCallback, PlayFabErrorCode.CloudScriptNotFound, "No cloud script function " + request.FunctionName);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            string name = request.DisplayName;
            if (name == null || name.Length < 3 || name.Length > 25)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
                return;
            }
            if (PlayFabBackend.s_Accounts.Any(a => a != me && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            {
                Fail(errorCallback, PlayFabErrorCode.NameNotAvailable, "Name not available");
                return;
            }
            me.DisplayName = name;
            resultCallback?.Invoke(new UpdateUserTitleDisplayNameResult { DisplayName = name });
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            me.AvatarUrl = request.ImageUrl;
            resultCallback?.Invoke(new EmptyResponse());
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            if (request.Data != null)
            {
                foreach (KeyValuePair<string, string> pair in request.Data)
                {
                    if (pair.Value == null)
                    {
                        me.Data.Remove(pair.Key);
                    }
                    else
                    {
                        me.Data[pair.Key] = pair.Value;
                    }
                }
            }
            resultCallback?.Invoke(new UpdateUserDataResult());
        }

        /// <summary>
        /// Each returned record carries only Value, while PlayFab also reports when the key was
        /// last updated and its permission.
        /// </summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            Account account = string.IsNullOrEmpty(request.PlayFabId) ? me : PlayFabBackend.Find(request.PlayFabId);
            if (account == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found");
                return;
            }
            Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, string> pair in account.Data)
            {
                if (request.Keys == null || request.Keys.Count == 0 || request.Keys.Contains(pair.Key))
                {
                    data[pair.Key] = new UserDataRecord { Value = pair.Value };
                }
            }
            resultCallback?.Invoke(new GetUserDataResult { Data = data });
        }

        /// <summary>
        /// Neither the receipt nor its signature is checked: the result depends only on
        /// UnityPurchasing.CompletePurchases, unlike PlayFab, which validates the purchase with
        /// Google Play.
        /// </summary>
        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Current(errorCallback) == null)
            {
                return;
            }
            if (!UnityEngine.Purchasing.UnityPurchasing.CompletePurchases)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidReceipt, "Receipt is invalid");
                return;
            }
            resultCallback?.Invoke(new ValidateGooglePlayPurchaseResult());
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            if (request.Statistics == null || request.Statistics.Any(s => string.IsNullOrEmpty(s.StatisticName)))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "Statistics must name each statistic");
                return;
            }
            foreach (StatisticUpdate update in request.Statistics)
            {
                me.Statistics[update.StatisticName] = update.Value;
                me.StatisticSequence[update.StatisticName] = PlayFabBackend.NextSequence();
            }
            resultCallback?.Invoke(new UpdatePlayerStatisticsResult());
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Current(errorCallback) == null)
            {
                return;
            }
            List<Account> ranked = Ranked(request.StatisticName, PlayFabBackend.s_Accounts);
            resultCallback?.Invoke(new GetLeaderboardResult { Leaderboard = Entries(request.StatisticName, ranked, request.StartPosition, request.MaxResultsCount) });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            List<Account> ranked = Ranked(request.StatisticName, SelfAndFriends(me));
            resultCallback?.Invoke(new GetLeaderboardResult { Leaderboard = Entries(request.StatisticName, ranked, request.StartPosition, request.MaxResultsCount) });
        }

        /// <summary>
        /// The list always centers on the logged-in player, and the request's PlayFabId, which the
        /// real call can center on, is never read.
        /// </summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            List<Account> ranked = Ranked(request.StatisticName, PlayFabBackend.s_Accounts);
            resultCallback?.Invoke(new GetLeaderboardAroundPlayerResult { Leaderboard = AroundPlayer(request.StatisticName, ranked, me, request.MaxResultsCount) });
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            List<Account> ranked = Ranked(request.StatisticName, SelfAndFriends(me));
            resultCallback?.Invoke(new GetFriendLeaderboardAroundPlayerResult { Leaderboard = AroundPlayer(request.StatisticName, ranked, me, request.MaxResultsCount) });
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            List<FriendInfo> friends = new List<FriendInfo>();
            foreach (string id in me.Friends)
            {
                Account friend = PlayFabBackend.Find(id);
                friends.Add(new FriendInfo { FriendPlayFabId = id, TitleDisplayName = friend.DisplayName, Profile = Profile(friend) });
            }
            resultCallback?.Invoke(new GetFriendsListResult { Friends = friends });
        }

        /// <summary>
        /// Only FriendPlayFabId is read, whereas PlayFab can also find the friend by username,
        /// email or title display name.
        /// </summary>
        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            Account friend = PlayFabBackend.Find(request.FriendPlayFabId);
            if (friend == null || friend == me)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found");
                return;
            }
            if (me.Friends.Contains(friend.PlayFabId))
            {
                Fail(errorCallback, PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
                return;
            }
            me.Friends.Add(friend.PlayFabId);
            resultCallback?.Invoke(new AddFriendResult { Created = true });
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            me.Friends.Remove(request.FriendPlayFabId);
            resultCallback?.Invoke(new RemoveFriendResult());
        }

        public static void ReportPlayer(ReportPlayerClientRequest request, Action<ReportPlayerClientResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account me = Current(errorCallback);
            if (me == null)
            {
                return;
            }
            if (PlayFabBackend.Find(request.ReporteeId) == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found");
                return;
            }
            PlayFabBackend.s_Reports.Add(new PlayerReport { ReporterId = me.PlayFabId, ReporteeId = request.ReporteeId, Comment = request.Comment });
            resultCallback?.Invoke(new ReportPlayerClientResult());
        }

        /// <summary>
        /// The result sets only PlayFabId and NewlyCreated, with no session ticket or other login
        /// fields, and the logged-in account is a single process-wide value.
        /// </summary>
        static void Login(Account account, bool? createAccount, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, Action<Account> setKey)
        {
            bool created = false;
            if (account == null)
            {
                if (createAccount != true)
                {
                    Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found");
                    return;
                }
                account = PlayFabBackend.Create();
                setKey(account);
                created = true;
            }
            PlayFabBackend.s_Current = account;
            resultCallback?.Invoke(new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created });
        }

        static Account Current(Action<PlayFabError> errorCallback)
        {
            Account me = PlayFabBackend.s_Current;
            if (me == null)
            {
                Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return me;
        }

        static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
        {
            errorCallback?.Invoke(new PlayFabError(code, message));
        }

        static IEnumerable<Account> SelfAndFriends(Account me)
        {
            return PlayFabBackend.s_Accounts.Where(a => a == me || me.Friends.Contains(a.PlayFabId));
        }

        static List<Account> Ranked(string statistic, IEnumerable<Account> accounts)
        {
            return accounts
                .Where(a => statistic != null && a.Statistics.ContainsKey(statistic))
                .OrderByDescending(a => a.Statistics[statistic])
                .ThenBy(a => a.StatisticSequence[statistic])
                .ToList();
        }

        static List<PlayerLeaderboardEntry> Entries(string statistic, List<Account> ranked, int start, int? maxResults)
        {
            List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>();
            int end = Math.Min(ranked.Count, Math.Max(start, 0) + (maxResults ?? 10));
            for (int i = Math.Max(start, 0); i < end; i++)
            {
                Account account = ranked[i];
                entries.Add(new PlayerLeaderboardEntry
                {
                    DisplayName = account.DisplayName,
                    PlayFabId = account.PlayFabId,
                    Position = i,
                    StatValue = account.Statistics[statistic],
                    Profile = Profile(account)
                });
            }
            return entries;
        }

        static List<PlayerLeaderboardEntry> AroundPlayer(string statistic, List<Account> ranked, Account me, int? maxResults)
        {
            int index = ranked.IndexOf(me);
            if (index < 0)
            {
                return new List<PlayerLeaderboardEntry>();
            }
            int count = maxResults ?? 10;
            int start = Math.Max(0, Math.Min(index - (count - 1) / 2, ranked.Count - count));
            return Entries(statistic, ranked, start, count);
        }

        static PlayerProfileModel Profile(Account account)
        {
            return new PlayerProfileModel { DisplayName = account.DisplayName, AvatarUrl = account.AvatarUrl };
        }
    }
}
