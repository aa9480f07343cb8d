// Stand-in for the Facebook SDK's access token and call results.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    internal class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAccessTokenRefreshResult
    {
        internal Result(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            // ResultDictionary holds only an error or a cancelled flag, never the response data
            // the SDK would parse.
            ResultDictionary = new Dictionary<string, object>();
            if (error != null)
            {
                ResultDictionary["error"] = error;
                RawResult = "{\"error\":\"" + error + "\"}";
            }
            else if (cancelled)
            {
                ResultDictionary["cancelled"] = true;
                RawResult = "{\"cancelled\":true}";
            }
            else
            {
                RawResult = "{}";
            }
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        /// <summary>
        /// Always null here, unlike the SDK, which sets a texture when a Graph call returns an
        /// image.
        /// </summary>
        public Texture2D Texture { get { return null; } }
    }
}
