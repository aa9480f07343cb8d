/*
 * Static wrapper around the Facebook Unity SDK that sets up the SDK, logs the player in with the
 * permissions in facebookPerms, and reads their profile. After login the chain runs LogIn, then
 * RequestFacebookPlayerData, which hands the name, picture URL and birthday to PlayerController,
 * then GetProfilePhoto, which stores the picture in facebookLastResponseTexture and finally calls
 * the caller's callback. It also sends friend app requests and shares feed posts. When not on the
 * Facebook site, or not logged in for app requests, it opens a sharer URL instead. Static fields
 * hold share arguments while a login and account link complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using I2.Loc;

public class FacebookController {
    public static List<string> facebookPermsLua = new List<string>() { "public_profile" };
    public static List<string> facebookPermsZodi = new List<string>() { "public_profile", "user_birthday" };
    /// <summary>
    /// Stays null until Awake sets it. Both login paths pass it to LogInWithReadPermissions, so
    /// Awake must run first.
    /// </summary>
    public static List<string> facebookPerms = null;
    /// <summary>
    /// Blank 200x200 placeholder until GetProfilePhoto gets a texture without error. A failed fetch
    /// leaves the previous texture in place.
    /// </summary>
    public static Texture2D facebookLastResponseTexture = new Texture2D(200, 200, TextureFormat.RGB24, false);
    /// <summary>
    /// When false, app requests and feed shares skip the SDK dialogs and open the sharer URL in a
    /// browser instead.
    /// </summary>
    public static bool IsFacebookSite = true;
    /// <summary>
    /// One-shot flags polled by the OnGUI helpers below. Each helper clears its flag after acting,
    /// so setting it once triggers one action.
    /// </summary>
    public static bool showFacebookLoginGUI = false;
    public static bool showFacebookFriendsAppRequestGUI = false;
    public delegate void FacebookCallBack();
    public delegate void FacebookCancelLoginCallBack();
    public delegate void FacebookFriendsAppRequestCallBack();
    /// <summary>
    /// Share arguments parked by FeedShareOrLogin while login and account linking run.
    /// LinkFacebookAccountCallback reads them back to do the share.
    /// </summary>
    public static string _caption;
    public static string _description;
    public static string _image;
    public static string _uri;
    public static UtilsBingo.ShareTextCallback _callback;

    public static void Awake() {
        // Keeps any permission list set before Awake and only falls back to the basic list when
        // none is set.
        if (facebookPerms == null) {
            facebookPerms = facebookPermsLua;
        }
        Debug.Log("FACEBOOK-->Initialize the Facebook SDK");
        FB.Init(InitCallback, OnHideUnity);
    }

    private static void InitCallback() {
        Debug.Log( "FACEBOOK-->Init Callback"  );
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            Debug.Log("FACEBOOK-->ActivateApp");
            FB.ActivateApp();
        }
        else {
            Debug.Log("FACEBOOK-->Failed to Initialize the Facebook SDK");
        }
    }

    public static bool IsInit() {
        return (FB.IsInitialized);
    }

    private static void OnHideUnity(bool isGameShown) {
        // The SDK calls this when its UI covers or uncovers the game. Setting timeScale to 0 stops
        // time-based updates until it is shown again.
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Meant to be called from an OnGUI loop. The flag is cleared right after LogIn starts, so
    /// repeated GUI passes don't open several login dialogs.
    /// </summary>
    public static void LogInOnGUI( FacebookController.FacebookCallBack callback, FacebookController.FacebookCancelLoginCallBack cancelLoginCallback ) {
        if (showFacebookLoginGUI) {
            Debug.Log( "OnGUI showFacebook Log in GUI" );
            LogIn( callback, cancelLoginCallback );
            showFacebookLoginGUI = false;
        }
    }

    public static bool IsLoggedIn() {
        return FB.IsLoggedIn;
    }

    public static void LogIn( FacebookController.FacebookCallBack callback, FacebookController.FacebookCancelLoginCallBack cancelLoginCallback )
    {
        Debug.Log("FACEBOOK-->Facebook login");
        FB.LogInWithReadPermissions(facebookPerms, (ILoginResult result) =>
            {
                Debug.Log("FACEBOOK-->FacebookAuthCallback");
                // Success is judged by the SDK's login state, not by fields of result. The access
                // token is only read for logging.
                if (FB.IsLoggedIn)
                {
                    if (AccessToken.CurrentAccessToken != null)
                    {
                        AccessToken token = AccessToken.CurrentAccessToken;
                        Debug.Log("FACEBOOK--> token:" + token.UserId);
                        foreach (string perm in token.Permissions)
                        {
                            Debug.Log(perm);
                        }
                    }
                    else {
                        Debug.Log("FACEBOOK-->CurrentAccessToken=null");
                    }

                    // Continues the chain. The caller's callback runs only after both the profile
                    // query and the photo request return.
                    FacebookController.RequestFacebookPlayerData(callback);

                }
                else
                {
                    Debug.Log("FACEBOOK-->User cancelled login");
                    // Called with no null check, so callers must pass a non-null cancel callback.
                    cancelLoginCallback();
                }
            });
    }

    public static string GetCurrentAccessToken() {
        // Reads the current token directly and expects a logged-in session.
        return AccessToken.CurrentAccessToken.TokenString;
    }
    

    public static void RequestFacebookPlayerData( FacebookController.FacebookCallBack callback ) {
        Debug.Log("[Loading 6] Get Facebook Data");
        // Graph query for the first name and a large picture. The birthday field is added only
        // when the skin comparison below holds.
        string query = "/me?fields=first_name,picture.type(large)";
        if (BingoSkin.LuaBingo.Equals( BingoSkin.ZodiacBingo )) {
            query = "/me?fields=first_name,picture.type(large),birthday";
        }
        FB.API(query, Facebook.Unity.HttpMethod.GET, (result) => {
            Debug.Log("FACEBOOK-->HandleResult");
            // A null result returns here without calling GetProfilePhoto, so the caller's callback
            // never runs in that case.
            if (result == null ) {
                return;
            }
            if (!String.IsNullOrEmpty(result.Error)) {
                Debug.Log("FACEBOOK-->Error Response: " + result.Error);
                Debug.Log(result.Error);
            }
            else if (result.Cancelled) {
                Debug.Log("FACEBOOK-->Cancelled Response: " + result.RawResult);
                Debug.Log(result.RawResult);
            }
            else if (!String.IsNullOrEmpty(result.RawResult)) {
                Debug.Log("FACEBOOK-->Success Response: " + result.RawResult);
                var dictionary = result.ResultDictionary;
                string name = null;
                string pictureurl = null;
                int d = 0;
                int m = 0;
                int y = 0;
                if (dictionary.ContainsKey("first_name")) {
                    name = dictionary["first_name"].ToString();
                }
                if (dictionary.ContainsKey("picture")) {
                    // The picture URL sits two levels deep, under picture, then data, then url.
                    // The casts expect that nesting whenever picture is present.
                    var _picture = (IDictionary<string, object>)dictionary["picture"];
                    var _data = (IDictionary<string, object>)_picture["data"];
                    if (_data.ContainsKey("url")) {
                        pictureurl = _data["url"].ToString();
                    }
                }
                if (dictionary.ContainsKey("birthday")) {
                    // Birthday arrives as slash-separated parts, month first. "07/15/1990" gives
                    // m=7, d=15, y=1990. "07/15" gives m=7, d=15, y=0. "1990" gives y=1990. Parts
                    // not sent stay 0, and int.Parse throws on a non-numeric part.
                    string[] birthday = dictionary["birthday"].ToString().Split('/');
                    if (birthday.Length == 3) {
                        d = int.Parse(birthday[1]);
                        m = int.Parse(birthday[0]);
                        y = int.Parse(birthday[2]);
                    }
                    else if (birthday.Length == 2) {
                        d = int.Parse(birthday[1]);
                        m = int.Parse(birthday[0]);
                    }
                    else if (birthday.Length == 1) {
                        y = int.Parse(birthday[0]);
                    }
                }
                // Called even when fields are missing. name and pictureurl are then null and the
                // date parts 0.
                Singleton<PlayerController>.Instance.SetUserInfoFromFacebook(name, pictureurl, d, m, y);
            }
            else {
                Debug.Log("FACEBOOK-->Empty Response");
            }
            // Reached after error, cancel, empty and success alike, so the photo fetch and the
            // final callback follow every non-null response.
            GetProfilePhoto(callback);
        });
    }

    private static void GetProfilePhoto( FacebookController.FacebookCallBack callback ) 
    {
        Debug.Log("FACEBOOK-->GetProfilePhoto");
        FB.API(
            "/me/picture",
            Facebook.Unity.HttpMethod.GET,
            delegate (IGraphResult result)
            {
                // Replaces the cached texture only on a clean response with a texture. The
                // callback below runs either way.
                if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
                {
                    facebookLastResponseTexture = result.Texture;
                }
                callback();
            });
    }

    /// <summary>
    /// Same one-shot flag pattern as LogInOnGUI, using the friends-request flag.
    /// </summary>
    public static void FriendsAppRequestOnGUI( FacebookController.FacebookFriendsAppRequestCallBack callback ) {
        if (showFacebookFriendsAppRequestGUI) {
            FriendsAppRequest( callback );
            showFacebookFriendsAppRequestGUI = false;
        }
    }

    public static void FriendsAppRequest( FacebookFriendsAppRequestCallBack callback ) {
        // Logged-out players, and non-site builds, get the sharer page instead of the SDK request
        // dialog.
        if (IsLoggedIn())
        {
            string title = LocalizationManager.GetTermTranslation("friend.request");
            if (IsFacebookSite)
            {
                FB.AppRequest(title, null, null, null, null, "", "", (IAppRequestResult result) => {
					Debug.Log (result.RawResult);
					// The callback fires only when the dialog was not cancelled and the result
					// includes a "to" entry.
					if (!result.Cancelled && result.ResultDictionary != null) {
						foreach(string key in result.ResultDictionary.Keys) {
							Debug.Log ("OnFriends result: " + key + " " + result.ResultDictionary [key]);
						}
						if ( result.ResultDictionary != null && result.ResultDictionary.ContainsKey("to") ) {
							Debug.Log("OnFriends result to " + result.ResultDictionary["to"]);
							// "to" holds recipient ids joined by commas. For example "a,b,c"
							// splits into 3 ids, and analytics records the count 3 with the id
							// array.
							string[] friendIds = ((string)result.ResultDictionary["to"]).Split(',');
							Debug.Log("OnFriends result to List " + friendIds.Length );
							foreach( String id in friendIds ) {
								Debug.Log("Friend " + id);
							}
							BingoAnalytics.TrackEventAppRequest(friendIds.Length, friendIds);
							callback();
						}
					}
                });
            }
            else {
                UtilsBingo.OpenURL("https://www.facebook.com/sharer/sharer.php?u=www.facebook.com/luabingo/");
            }
        }
        else {
            UtilsBingo.OpenURL("https://www.facebook.com/sharer/sharer.php?u=www.facebook.com/luabingo/");
        }
    }

    public static void FeedShareGame(UtilsBingo.ShareTextCallback callback)
    {
        string caption = LocalizationManager.GetTermTranslation("title");
        string description = LocalizationManager.GetTermTranslation("feedshare.game");
        string image = "https://www.prirerix.example/luabingo/img/luabingo.png";
        string uri = "https://www.facebook.com/luabingo/";
       
        // The translated description is a format string that gets the caption as argument {0}.
        description = string.Format(description, caption);
        FacebookController.FeedShareOrLogin( caption, description, image, uri, callback );
    }

    public static void FeedShareOrLogin(string caption, string description, string image, string uri, UtilsBingo.ShareTextCallback callback)
    {
        if (IsLoggedIn())
        {
            // Already logged in, so it shares at once without relinking the account.
            FacebookController.FeedShare( caption, description, image, uri, callback );
        }
        else
        {
            FB.LogInWithReadPermissions(facebookPerms, (ILoginResult result) => {
                Debug.Log("FacebookAuthCallback");
                if (IsLoggedIn())
                {
                    // Parks the arguments before the backend call, because
                    // LinkFacebookAccountCallback reads only these fields. A second call that
                    // arrives before the link finishes replaces them.
                    _caption = caption;
                    _description = description;
                    _image = image;
                    _uri = uri;
                    _callback = callback;
                    BackendController.LinkFacebookAccount(GetCurrentAccessToken(), FacebookController.LinkFacebookAccountCallback);
                }
                else
                {
                    // On cancel nothing else runs, and the share callback is not called.
                    Debug.Log("User cancelled login");
                }
            });
        }
    }

    private static void LinkFacebookAccountCallback() 
    {
        // Replays the share with the parked arguments once the backend has linked the account.
        FacebookController.FeedShare(FacebookController._caption, FacebookController._description, FacebookController._image, FacebookController._uri, FacebookController._callback);
    }

    private static void FeedShare( string caption, string description, String image, String uri, UtilsBingo.ShareTextCallback callback) 
    {
        if (IsFacebookSite)
        {
            // uri and image must be valid absolute URIs, or the Uri constructors throw before the
            // dialog opens. The link title always comes from the "title" translation, whatever
            // caption is passed.
            FB.FeedShare(toId: string.Empty,
                                    link: new Uri(uri),
                                    picture: new Uri(image),
                                    linkName: LocalizationManager.GetTermTranslation("title"),
                                    linkCaption: caption,
                                    linkDescription: description,
                                    mediaSource: string.Empty,
                                    callback: (IShareResult result) =>
                                    {
                                        // Analytics and the callback run only for a share that was
                                        // neither cancelled nor failed. The callback may be null.
                                        if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                                        {
                                            BingoAnalytics.TrackEventFeedShare();
                                            if (callback != null)
                                            {
                                                callback();
                                            }
                                        }
                                        else {
                                            Debug.Log("FeedShare Callback");
                                        }
                                    });
        }
        else {
            UtilsBingo.OpenURL("https://www.facebook.com/sharer/sharer.php?u=www.facebook.com/luabingo/");
        }
    }

    public static void LogOut() {
        // Calls the SDK logout only when a session exists, so calling this while logged out does
        // nothing.
        if (FB.IsLoggedIn) {
            FB.LogOut();
        }
    }


}
