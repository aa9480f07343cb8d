// Stand-in for the Facebook SDK: signs in a local user; nothing is fetched from or sent to Facebook.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET = 0,
    }

    public static class FB
    {
        const string NoFacebook = "Facebook is not available here";

        static FB() { EngineHost.Resetting += Reset; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Logs in at once as "fb" plus 16 characters of the device id; the real SDK shows a
            // login dialog that the user can cancel.
            string userId = "fb" + SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
            AccessToken.CurrentAccessToken = new AccessToken("token-" + userId, userId, new List<string>(permissions ?? new string[0]));
            callback?.Invoke(new Result(null, false));
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Every Graph call fails with NoFacebook, so no profile or picture data ever comes
            // back.
            callback?.Invoke(new Result(NoFacebook, false));
        }

        public static void AppRequest(
            string message,
            IEnumerable<string> to = null,
            IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null,
            int? maxRecipients = null,
            string data = "",
            string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // This always reports cancelled, so callers see the request as not sent.
            callback?.Invoke(new Result(null, true));
        }

        public static void FeedShare(
            string toId = "",
            Uri link = null,
            string linkName = "",
            string linkCaption = "",
            string linkDescription = "",
            Uri picture = null,
            string mediaSource = "",
            FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("[FB] FeedShare " + linkCaption + ": " + linkDescription);
            // The share is only logged and is reported as cancelled.
            callback?.Invoke(new Result(null, true));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                callback?.Invoke(new Result(IsLoggedIn ? null : "Not logged in", false));
            }
        }
    }
}
