// Stand-in for the PlayFab SDK's settings and error types.
using System.Collections.Generic;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>
    /// Apart from Success, these values do not match the SDK's numeric error codes.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Success,
        InvalidParams,
        AccountNotFound,
        AccountBanned,
        InvalidFacebookToken,
        NotAuthenticated,
        NameNotAvailable,
        UsersAlreadyFriends,
        LinkedAccountAlreadyClaimed,
        InvalidReceipt,
        CloudScriptNotFound
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public PlayFabError(PlayFabErrorCode error, string message)
        {
            Error = error;
            ErrorMessage = message;
        }
    }
}
