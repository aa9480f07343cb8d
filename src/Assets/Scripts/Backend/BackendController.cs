/*
 * Runs the game's PlayFab session from static members and shares all of its state through static
 * fields. Login goes through a custom id taken from the device or through a Facebook token, and
 * each login triggers a fixed chain: fetch server time, then upload the local player for a new
 * account or download and merge the stored one. The loginBE_Step flags mark how far that chain
 * got. PlayFabId gates most calls through IsLoggedIn, and lastSendPlayer keeps the last player
 * dictionary known to be on the server so later saves send only changed fields. Leaderboard and
 * friend queries hand any cached result to their callback right away and the fresh result again
 * when the request answers. Awake must run before any request, and Init resets the flags and the
 * clock anchors before a new login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Every member is static, so the class is one process-wide session with nothing to instantiate,
/// and any caller sees the same id, caches and baseline.
/// </summary>
public class BackendController
{
    public delegate void BackendCallBack();
    /// <summary>
    /// Receives BACKEND_ERROR or BACKEND_ACCOUNT_BANNED from OnLoginError.
    /// </summary>
    public delegate void BackendErrorCallBack(int error);
	
	/// <summary>
	/// The callback gets back the productId, currency code and decimal price it was given, not the
	/// integer amount sent for validation.
	/// </summary>
	public delegate void ValidatePurchaseCallBack(string productId, string _CurrencyCode, decimal _PurchasePrice);
	public delegate void ValidatePurchaseErrorCallBack(string productId);
	
	
	private static string GCMSenderID = "YOUR_GCM_SENDER_ID";
    /// <summary>
    /// Null until a login succeeds, and IsLoggedIn tests only this field, so requests made earlier
    /// either do nothing or call back at once.
    /// </summary>
    public static string PlayFabId = null;
    /// <summary>
    /// These three ranks are 1-based: the leaderboard's 0-based Position plus one, so a top entry
    /// with Position 0 is stored as 1.
    /// </summary>
    public static int leaderboardPosition = 0;
    public static int friendLeaderboardPosition = 0;
    /// <summary>
    /// A single value is shared by all rooms and holds the rank from whichever room was queried
    /// last.
    /// </summary>
    public static int leaderboardRoomPosition = 0;
    private static string pushToken = null;

    public static int BACKEND_ERROR = 1;
    public static int BACKEND_ACCOUNT_BANNED = 2;
    /// <summary>
    /// Step1 is set when login succeeds, Step2 only when GetTime succeeds, and Step3 only when the
    /// full upload in SetUserData succeeds.
    /// </summary>
    public static bool loginBE_Step1 = false;
    public static bool loginBE_Step2 = false;
    public static bool loginBE_Step3 = false;
    /// <summary>
    /// serverTimeOnStart and localTimeOnStart are read as a pair: estimated server time is
    /// serverTimeOnStart plus the local UTC time elapsed since localTimeOnStart. Until server time
    /// arrives both hold local UTC, so the estimate is just local UTC.
    /// </summary>
    private static DateTime serverTimeOnStart = DateTime.Now.ToUniversalTime();
    private static DateTime localTimeOnStart = DateTime.Now.ToUniversalTime();
    private static bool serverTimeInit = false;
    /// <summary>
    /// Baseline for the diffs in UpdatePlayerIfNedeed. While it is null, the next save sends the
    /// whole player through SetUserData.
    /// </summary>
    private static Dictionary<string, string> lastSendPlayer = null;
    /// <summary>
    /// These two counters only feed log lines about saves sent and saves deferred.
    /// </summary>
    private static int writesSaved;
    private static int writesDone;
    private static List<PlayerLeaderboardEntry> leaderboardCoins = null;
    private static List<PlayerLeaderboardEntry> friendsLeaderboardCoins = null;
    public static PlayerLeaderboardEntry _PlayerLeaderboardEntry = null;
    public static PlayerLeaderboardEntry _PlayerFriendLeaderboardEntry = null;
    /// <summary>
    /// Keyed by room number and filled by GetLeaderboardRoom; a room missing from it has never had
    /// a successful query.
    /// </summary>
    private static Dictionary<int, List<PlayerLeaderboardEntry>> leaderboardRoom = new Dictionary<int, List<PlayerLeaderboardEntry>>();
    public static Dictionary<int, PlayerLeaderboardEntry> _PlayerRoomLeaderboardEntry = new Dictionary<int, PlayerLeaderboardEntry>();
    private static List<string> friends = new List<string>();
    private static List<FriendInfo> friendList = null;
    /// <summary>
    /// Index of the last avatar whose URL upload succeeded. It starts at -1 so the first call sends
    /// unless it asks for avatar -1.
    /// </summary>
    private static int lastSendAvatar = -1;

    public static void Awake()
    {
        UnityEngine.Debug.Log("[PLAYFAB] Awake");
        // The title id has to be set before any PlayFabClientAPI request in this class is made.
        PlayFabSettings.TitleId = ("YOUR_PLAYFAB_TITLE_ID");
    }

    /// <summary>
    /// Resets the login flags and moves both clock anchors to now. The estimate keeps running
    /// across the reset.
    /// </summary>
    public static void Init()
    {
        loginBE_Step1 = false;
        loginBE_Step2 = false;
        loginBE_Step3 = false;
        // If server time is known, the current estimate is read before localTimeOnStart moves.
        // With the other order the elapsed time would be zero and the estimate would jump back to
        // the old serverTimeOnStart.
        if (serverTimeInit)
        {
            serverTimeOnStart = GetServerTime();
        }
        localTimeOnStart = DateTime.Now.ToUniversalTime();
        // Without server time, both anchors become the current local UTC time.
        if (!serverTimeInit)
        {
            serverTimeOnStart = DateTime.Now.ToUniversalTime();
        }
    }

    public static bool IsLoggedIn()
    {
        return PlayFabId != null;
    }

    public static bool IsMe(string id)
    {
        // Before login every id, null included, is reported as not the current player.
        if (string.IsNullOrEmpty(PlayFabId))
        {
            return false;
        }
        return PlayFabId.Equals(id);
    }
	
	public static void LoginWithCustomID(BackendCallBack callback, BackendErrorCallBack callbackError)
    {
        
		// The id comes from the device identifier and then passes through two fallbacks in order:
		// the length cap, then the stored or generated id.
		var CustomId = UnityEngine.SystemInfo.deviceUniqueIdentifier;

        // Caps the id at 64 characters, so an 80-character device id keeps only its first 64.
        if (!string.IsNullOrEmpty(CustomId) && CustomId.Length > 64)
        {
            UnityEngine.Debug.Log("[LoginWithCustomID] too long " + CustomId);
            CustomId = CustomId.Substring(0, 64);
            UnityEngine.Debug.Log("[LoginWithCustomID] short id " + CustomId);
        }

        // An empty id or "n/a" is swapped for an id kept in PlayerPrefs, so the same install keeps
        // reaching the same account. The first time, an id like CID123456789-987654321 is
        // generated and stored.
        if (string.IsNullOrEmpty(CustomId) || CustomId.Equals("n/a"))
        {
            UnityEngine.Debug.Log("[LoginWithCustomID] is null or empty or n/a ");
            if (PlayerPrefs.HasKey("CUSTOM_ID"))
            {
                CustomId = PlayerPrefs.GetString("CUSTOM_ID");
            }
            else
            {
                System.Random rnd = new System.Random();
                // Random.Next excludes its upper bound, so each numeric part has nine digits, from
                // 100000000 to 999999998.
                CustomId = "CID" + rnd.Next(100000000, 999999999) + "-" + rnd.Next(100000000, 999999999);
                PlayerPrefs.SetString("CUSTOM_ID", CustomId);
            }
        }

        // For an admin, the id is built from the online version plus room-group suffix and the
        // selected room's name, replacing any device id. Every admin client on the same version
        // and room therefore logs into one shared account.
        if (PlayerController.IAmAnAdmin)
        {
            string aux = InfoController.Instance.GameInfo.onlineVersion + InfoController.Instance.GetRoomGroup().sufix;
            string roomName = InfoController.Instance.GetRoomProperties(PlayerController.Instance.GetSelectedRoom(), true).roomName;
            UnityEngine.Debug.Log("[LoginWithCustomID ADMIN] SelectedRoom: " + PlayerController.Instance.GetSelectedRoom() +
                                  " GameVersion: " + aux + " RoomName: " + roomName);
            CustomId = "ADMIN_" + aux + "_" + roomName;
        }

        UnityEngine.Debug.Log("[LoginWithCustomID] " + CustomId);
        // CreateAccount true makes an unknown id create an account, and result.NewlyCreated then
        // picks the upload or download branch later in the chain.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
		{
			CreateAccount = true,
            CustomId = CustomId,
            TitleId = "YOUR_PLAYFAB_TITLE_ID"
		},
		(result) => { OnLoginSucces(result, callback); },
		(error) => { OnLoginError(error, callbackError); }
		);	
	}
	
    /// <summary>
    /// Records the PlayFab id and copies it into the local player, except for admins, who keep
    /// their own local id. Then it hands the callback on to SetServerTime instead of invoking it
    /// here, so the caller hears back only after the data step ends.
    /// </summary>
    private static void OnLoginSucces(LoginResult result, BackendCallBack callback)
    {
        loginBE_Step1 = true;
        PlayFabId = result.PlayFabId;
        UnityEngine.Debug.Log("Got PlayFabID: " + PlayFabId);
        PushNotificationRegistration();

        if (!PlayerController.IAmAnAdmin)
        {
            PlayerController.Instance.Player.playerId = PlayFabId;
        }
		
        SetServerTime(result.NewlyCreated, callback);		
    }
	
	/// <summary>
	/// Turns the PlayFab error code into one of the two ints. callbackError is called without a
	/// null check, so callers must always pass one.
	/// </summary>
	private static void OnLoginError(PlayFabError error, BackendErrorCallBack callbackError)
    {
        UnityEngine.Debug.Log("Error logging in player with custom ID:");
        UnityEngine.Debug.Log(error.ErrorMessage);

        if (error.Error == PlayFabErrorCode.AccountBanned)
        {
            callbackError(BACKEND_ACCOUNT_BANNED);
        }
        else
        {
            callbackError(BACKEND_ERROR);
        }
    }
	
	/// <summary>
	/// Uses the same success and error handlers as the custom-id login, so a Facebook login runs
	/// the identical time and data chain.
	/// </summary>
	public static void LoginWithFacebook(string token, BackendCallBack callback, BackendErrorCallBack callbackError)
	{
		UnityEngine.Debug.Log("[PLAYFAB-->LoginWithFacebook");
		PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest()
		{
			CreateAccount = true,
			AccessToken = token
		},
		(result) => {   OnLoginSucces(result, callback); },
		(error) =>  {   OnLoginError(error, callbackError); }
		);				
	}
	
	/// <summary>
	/// The callback runs on both success and failure, so the caller cannot tell the two apart and
	/// only learns that the attempt has ended.
	/// </summary>
	public static void LinkFacebookAccount(string token, BackendCallBack callback)
	{
		UnityEngine.Debug.Log("[PLAYFAB-->LoginWithFacebook");
		PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest()
		{
			AccessToken = token,
			ForceLink = true
		},
		(result) => {   
			UnityEngine.Debug.Log("[PLAYFAB LinkFacebookAccount OK");	
			callback();
		},
		(error) =>  {   
			UnityEngine.Debug.Log("[PLAYFAB LinkFacebookAccount KO");
			UnityEngine.Debug.Log(error.ErrorMessage);
			callback(); 
		}
		);				
	}

    /// <summary>
    /// Fallback clock source that runs the "GetServerTime" cloud script, which answers with integer
    /// year, month, day, hour, minute and second fields. Success and failure both continue to
    /// SetUserData or GetUserData, so the login chain goes on even without server time.
    /// </summary>
    public static void SetServerTimeOld(bool NewlyCreated, BackendCallBack callback)
    {
        UnityEngine.Debug.Log("[*******PLAYFAB SetServerTime] ");
        if (IsLoggedIn())
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "GetServerTime",
                FunctionParameter = new { }
            };
            PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB ExecuteCloudScript GetServerTime] " + result.FunctionResult);
                var deserializer = UtilsBingo.GetSerializer();
                // The function result is turned back into text and deserialized as a string-to-int
                // map, so each of the six keys read below must be present with an integer value.
                Dictionary<string, int> time = deserializer.DeserializeObject<Dictionary<string, int>>(result.FunctionResult.ToString());

                int year =time["year"];
                int month =time["month"];
                int day =time["day"];
                int hour =time["hour"];
                int minute =time["minute"];
                int second =time["second"];
                

                UnityEngine.Debug.Log("serverTime: " + day + "/" + month + "/" + year + 
                                      " " + hour + ":" + minute + ":" + second);

                // Only whole seconds survive, so the anchor can be up to a second behind the real
                // server time.
                serverTimeOnStart = new DateTime(year, month, day, hour, minute, second);
                serverTimeInit = true;

                if (NewlyCreated)
                {
                    UnityEngine.Debug.Log("(new account)");
                    SetUserData(callback);
                }
                else
                {
                    UnityEngine.Debug.Log("(existing account)");
                    GetUserData(callback);
                }
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetServerTime ExecuteCloudScript error: " + _error.Error + " " + _error.ErrorMessage);
   
                if (NewlyCreated)
                {
                    UnityEngine.Debug.Log("(new account)");
                    SetUserData(callback);
                }
                else
                {
                    UnityEngine.Debug.Log("(existing account)");
                    GetUserData(callback);
                }
            });
        }
        else
        {
            if (NewlyCreated)
            {
                UnityEngine.Debug.Log("(new account)");
                SetUserData(callback);
            }
            else
            {
                UnityEngine.Debug.Log("(existing account)");
                GetUserData(callback);
            }
        }
    }
    /// <summary>
    /// Preferred clock source using the GetTime API. On failure it falls back to the cloud script,
    /// which continues the same new-or-existing branch. With no login, the time step is skipped and
    /// the data step runs at once.
    /// </summary>
    public static void SetServerTime(bool NewlyCreated, BackendCallBack callback)
    {
        UnityEngine.Debug.Log("[*******PLAYFAB SetServerTime2] ");
        if (IsLoggedIn())
        {
            PlayFabClientAPI.GetTime(new GetTimeRequest {
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetTime] " + result.Time);
                loginBE_Step2 = true;

                // Sets the server-side anchor only. localTimeOnStart keeps its value from Init, so
                // time spent waiting for the reply counts as elapsed in GetServerTime.
                serverTimeOnStart = result.Time;
                serverTimeInit = true;

                if (NewlyCreated)
                {
                    UnityEngine.Debug.Log("(new account)");
                    SetUserData(callback);
                }
                else
                {
                    UnityEngine.Debug.Log("(existing account)");
                    GetUserData(callback);
                }
                

            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetServerTime ExecuteCloudScript error: " + _error.Error + " " + _error.ErrorMessage);
                SetServerTimeOld(NewlyCreated, callback);
            });
        }
        else
        {
            if (NewlyCreated)
            {
                UnityEngine.Debug.Log("(new account)");
                SetUserData(callback);
            }
            else
            {
                UnityEngine.Debug.Log("(existing account)");
                GetUserData(callback);
            }
        }
        
    }

    public static bool IsServerTimeInit()
    {
        return serverTimeInit;
    }

    /// <summary>
    /// Adds the local UTC time elapsed since localTimeOnStart to serverTimeOnStart. For example,
    /// anchors of 12:00:00 server and 09:00:03 local, read again at 09:01:33 local, give 90 seconds
    /// elapsed and 12:01:30. When online and not yet initialized it only warns and still returns
    /// the local-based estimate.
    /// </summary>
    public static DateTime GetServerTime()
    {
        if (PlayerController.online && !serverTimeInit)
        {
            UnityEngine.Debug.LogWarning("Server Time not initializated");
        }
        var deltaTime = DateTime.Now.ToUniversalTime().Subtract(localTimeOnStart);

        return serverTimeOnStart.Add(deltaTime);
    }
    

    /// <summary>
    /// Sends a title display name made of the player name cut to 19 characters, "||", and the first
    /// four characters of the player id. For example, "Alexandra" with id "A1B2C3D4" becomes
    /// "Alexandra||A1B2". The player id must therefore have at least four characters.
    /// </summary>
    public static void UpdateUserDisplayName(BackendCallBack callback)
    {
        if (IsLoggedIn())
        {
            string DisplayName = PlayerController.Instance.GetPlayerName();
            UnityEngine.Debug.Log("[**** UpdateUserDisplayName ****] " + PlayerController.Instance.GetPlayerName());
            UpdateUserTitleDisplayNameRequest displayNameRequest = new UpdateUserTitleDisplayNameRequest();
            if (DisplayName.Length > 19)
            {
                DisplayName = PlayerController.Instance.GetPlayerName().Substring(0, 19);
            }
            displayNameRequest.DisplayName = DisplayName + "||" + PlayerController.Instance.GetPlayerId().Substring(0, 4);

            PlayFabClientAPI.UpdateUserTitleDisplayName(displayNameRequest, result =>
            {
                UnityEngine.Debug.Log("PlayerDisplayName updated: " + result.DisplayName);
                // Success, the single retry's success or failure, and the not-logged-in branch
                // each reach the callback once, so it fires exactly once per call.
                if (callback != null)
                {
                    callback();
                }
            }, error =>
            {
                UnityEngine.Debug.Log("PlayerDisplayName update Error");
                UnityEngine.Debug.Log(error.ErrorMessage);
                // The retry cuts the name to 17 characters and takes six id characters, so the
                // name differs from the first attempt while the longest form stays at 25
                // characters (17+2+6, the same as 19+2+4). The id needs at least six characters
                // here.
                if (DisplayName.Length > 17)
                {
                    DisplayName = PlayerController.Instance.GetPlayerName().Substring(0, 17);
                }
                
                displayNameRequest.DisplayName = DisplayName + "||" + PlayerController.Instance.GetPlayerId().Substring(0, 6);

                PlayFabClientAPI.UpdateUserTitleDisplayName(displayNameRequest, result =>
                {
                    UnityEngine.Debug.Log("PlayerDisplayName updated: " + result.DisplayName);
                    if (callback != null)
                    {
                        callback();
                    }
                }, error2 =>
                {
                    UnityEngine.Debug.Log("PlayerDisplayName update Error");
                    UnityEngine.Debug.Log(error2.ErrorMessage);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                    );

            }
            );
			
        }
        else if (callback != null)
        {
            callback();
        }
    }

    private static void PushNotificationRegistration()
    {
        UnityEngine.Debug.Log("PushNotificationRegistration");

        if (!string.IsNullOrEmpty(pushToken) && !string.IsNullOrEmpty(PlayFabId))
        {
        }
    }

    /// <summary>
    /// Uploads the whole local player as user data and records it as the diff baseline before the
    /// request is sent.
    /// </summary>
    private static void SetUserData(BackendCallBack callback)
    {
        if (IsLoggedIn())
        {
            lastSendPlayer = PlayerController.Instance.Player.ToDictionaryJSON();
            // platformVersion is added only when the player dictionary has fewer than 10 entries;
            // a dictionary with 10 or more goes up without it.
            if (lastSendPlayer.Count < 10)
            {
                AddVersionFields(lastSendPlayer);
            }
            AtributeInstall(lastSendPlayer);
            var request = new UpdateUserDataRequest
            {
                Data = lastSendPlayer
            };
            
            UnityEngine.Debug.Log("[Backend SetUserData] fields: " + lastSendPlayer.Count);
            PlayFabClientAPI.UpdateUserData(request, (result) =>
            {
                loginBE_Step3 = true;
                UnityEngine.Debug.Log("[Backend SetUserData] Successfully updated user data");
                
                // The caller's callback travels through UpdateUserDisplayName, so it fires after
                // the display name request ends. The statistic and avatar updates below run
                // without waiting for it.
                UpdateUserDisplayName(callback);

                
                AddCoins(PlayerController.Instance.GetCoins());
                AddTickets(PlayerController.Instance.GetTickets());
                AddEnergy(PlayerController.Instance.GetEnergy());
                AddKeys(PlayerController.Instance.GetKeys());
                
                // The player's locale must be an integer string, since int.Parse throws on
                // anything else and would stop the remaining updates.
                UpdateUserStatisticsLocale(int.Parse( PlayerController.Instance.Player.locale));
                UpdateAvatarUrl(PlayerController.Instance.Player.fbPicture, PlayerController.Instance.Player.avatar);
                
            }, (error) =>
            {
                // On a failed upload the callback runs at once and Step3 stays false, while
                // lastSendPlayer still holds the dictionary that did not arrive.
                UnityEngine.Debug.Log("[Backend SetUserData] Got error setting user data Ancestor to Arthur");
                UnityEngine.Debug.Log(error.ErrorDetails);
                if (callback != null)
                    callback();
            });
        }
        else if (callback != null)
            callback();
    }

    /// <summary>
    /// Diffs the current player against lastSendPlayer and sends only changed keys. Changes below
    /// the thresholds are not sent, and since the baseline stays as it was, they show up again in
    /// the next diff.
    /// </summary>
    public static void UpdatePlayerIfNedeed(bool forceSave)
    {
        if (IsLoggedIn())
        {
            if (lastSendPlayer == null)
            {
                SetUserData(null);
            }
            else
            {
                Dictionary<string, string> playerData2Send = new Dictionary<string, string>();
                var auxDictionary = PlayerController.Instance.Player.ToDictionaryJSON();
                AddVersionFields(auxDictionary);
                // A key missing from the baseline, or one whose value differs, is sent with its
                // new value. A value that went from non-null to null is sent as null. Keys present
                // only in the baseline are never sent.
                foreach (string key in auxDictionary.Keys)
                {
                    if (!lastSendPlayer.ContainsKey(key))
                    {
                        playerData2Send[key] = auxDictionary[key];
                        UnityEngine.Debug.Log("Update value: " + key);
                    }
                    else
                    {
                        if (auxDictionary[key] == null)
                        {
                            if (lastSendPlayer[key] != null)
                            {
                                playerData2Send[key] = null;
                            }
                        }
                        else if (!auxDictionary[key].Equals(lastSendPlayer[key]))
                        {
                            playerData2Send[key] = auxDictionary[key];
                            UnityEngine.Debug.Log("Update value: " + key);
                        }
                    }
                }

                // Sends when forced, when 9 or more fields changed, or when tickets changed. For
                // example, 3 changed fields without tickets counts as a deferred write, while the
                // same 3 with tickets among them are sent now.
                if (forceSave || playerData2Send.Count >= 9 || playerData2Send.ContainsKey("tickets"))
                {
                    // Above 10 changed fields, platformVersion is dropped, so 11 changes go out as
                    // 10.
                    if (playerData2Send.Count > 10)
                    {
                        playerData2Send.Remove("platformVersion");
                    }
                    var request = new UpdateUserDataRequest
                    {
                        Data = playerData2Send
                    };
                    // The request runs asynchronously. The statistic, avatar and counter steps
                    // below run right away without waiting for its result.
                    PlayFabClientAPI.UpdateUserData(request, (result) =>
                    {
                        // Only a successful write moves the baseline, and it moves to the full
                        // current dictionary. A field dropped above therefore counts as sent and
                        // is not offered again until its value changes.
                        lastSendPlayer = auxDictionary;
                        UnityEngine.Debug.Log("Successfully partial updated user data " + playerData2Send.Count);
                    }, (error) =>
                    {
                        UnityEngine.Debug.Log("Got error setting user data Ancestor to Arthur");
                        UnityEngine.Debug.Log(error.ErrorDetails);
                    });

                    // The Platform statistic is refreshed only when platformVersion is still in
                    // this batch with a non-empty value.
                    if (playerData2Send.ContainsKey("platformVersion") && !string.IsNullOrEmpty(playerData2Send["platformVersion"]))
                    {
                        UpdateUserStatisticsPlatform();
                    }
                    
                    // UpdateAvatarUrl returns early for an unchanged avatar index, so calling it
                    // on each flushed save sends nothing unless the avatar changed.
                    UpdateAvatarUrl(PlayerController.Instance.Player.fbPicture, PlayerController.Instance.Player.avatar);
                    writesDone++;
                    UnityEngine.Debug.Log("[Backend] Writes done: " + writesDone + "Fields saved: " + playerData2Send.Count);
                }
                else
                {
                    writesSaved++;
                    UnityEngine.Debug.Log("[Backend] Writes saved: " + writesSaved + "Fields to save: " + playerData2Send.Count);
                }
            }
        }
    }

    /// <summary>
    /// The second assignment replaces the first, so the stored value is platform, market name and
    /// version joined by "|". On Android with a dot-decimal UtilsBingo.ci this reads like
    /// Android|GooglePlay|1.29.1.
    /// </summary>
    private static void AddVersionFields(Dictionary<string, string> player)
    {
        
        player["platformVersion"] = Application.platform + "|" +
                                    1.29f.ToString(UtilsBingo.ci) + "."
                                    + 1;

        player["platformVersion"] = Application.platform + "|" + AndroidMarket.GooglePlay.ToString() + "|" + 
                                    1.29f.ToString(UtilsBingo.ci) + "."
                                    + 1;
    }

    private static void AtributeInstall(Dictionary<string, string> player)
    {
    }

    /// <summary>
    /// Downloads all user data, since null Keys asks for every key. Empty data is treated like a
    /// new account and uploaded through SetUserData.
    /// </summary>
    private static void GetUserData(BackendCallBack callback)
    {
        if (IsLoggedIn())
        {
            PlayFabClientAPI.GetUserData(new GetUserDataRequest()
            {
                PlayFabId = PlayFabId,
                Keys = null
            }, (result) =>
            {
                UnityEngine.Debug.Log("Got user data:");
                if ((result.Data == null || result.Data.Count == 0))
                {
                    UnityEngine.Debug.Log("No user data available Local:" + PlayerController.Instance.GetPlayerName());
                    SetUserData(callback);
                }
                else
                {
                    Player newPlayer = null;

                    try
                    {
                        UnityEngine.Debug.Log("Got user data 2:");
                        newPlayer = Player.ToObjectJSON(result.Data);
                        // The baseline is rebuilt from the parsed player, not from the raw data,
                        // so it holds exactly the keys ToDictionaryJSON produces.
                        lastSendPlayer = newPlayer.ToDictionaryJSON();
                        
                        // Currency keys absent on the server are removed from the baseline so the
                        // next diff sees them as new and sends them. A missing "tickets" key on
                        // its own is enough to force that save.
                        if (!result.Data.ContainsKey("coins"))
                        {
                            lastSendPlayer.Remove("coins");
                        }
                        if (!result.Data.ContainsKey("tickets"))
                        {
                            lastSendPlayer.Remove("tickets");
                        }
                        if (!result.Data.ContainsKey("EN"))
                        {
                            lastSendPlayer.Remove("EN");
                        }
                        if (!result.Data.ContainsKey("KE"))
                        {
                            lastSendPlayer.Remove("KE");
                        }
                        if (!result.Data.ContainsKey("RL"))
                        {
                            lastSendPlayer.Remove("RL");
                        }

                        if (!PlayerController.IAmAnAdmin)
                        {
                            newPlayer.playerId = PlayFabId;
                        }
                        
                    }
                    catch (FormatException fe)
                    {
                        UnityEngine.Debug.LogError("Got user data FormatException: " + fe);
                    }
                    
                    // Lets the player controller choose between the local and the downloaded
                    // player. It receives null when parsing threw a FormatException.
                    PlayerController.Instance.SelectLocalOrRemotePlayer(newPlayer);

                    // Pushes whatever differs between the chosen player and the server-derived
                    // baseline, subject to the usual thresholds.
                    UpdatePlayerIfNedeed(false);

                    // As in SetUserData, the caller's callback fires once the display name update
                    // ends.
                    UpdateUserDisplayName(callback);

                    UpdateUserStatisticsCoins(PlayerController.Instance.GetCoins(), PlayerController.Instance.GetPeriodCoins(), 0, -1);
                    
                    UpdateUserStatisticsLocale(int.Parse( PlayerController.Instance.Player.locale));
                }
            },  (error) =>
            {
                UnityEngine.Debug.Log("Got error retrieving user data:");
                UnityEngine.Debug.Log(error.ErrorMessage);
                
                // When retrieval fails, the callback runs without any merge, leaving the local
                // player as it was.
                if (callback != null)
                    callback();
            });
        }
    }
	
	// Tienda BACKEND
				
    public static void ValidatePurchase(string productId, string _Receipt, string _Signature, string _CurrencyCode, decimal _PurchasePrice, ValidatePurchaseCallBack callback, ValidatePurchaseErrorCallBack errorcallback)
    {
        if (IsLoggedIn())
        {
			int _PurchasePriceUint = UtilsBingo.ToLowestDenomination(_CurrencyCode, _PurchasePrice);
			UnityEngine.Debug.Log("[ValidatePurchase]");
			PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
			{
				ReceiptJson = _Receipt,
				Signature = _Signature,
				CurrencyCode = _CurrencyCode,
				PurchasePrice = (uint)_PurchasePriceUint
			},
			result =>
			{
				UnityEngine.Debug.Log("[ValidatePurchase] completed " + result);
				if (callback != null)
				{
					callback(productId, _CurrencyCode, _PurchasePrice);
				}
			},
			error =>
			{
				UnityEngine.Debug.Log("[ValidatePurchase] Google Play purchase validation error: " + error.Error + " " + error.ErrorMessage);
				errorcallback(productId);
			});
		}
        else if (callback != null)
		{
			callback(productId, _CurrencyCode, _PurchasePrice);
		}
    }

		
	
	
	// MONEDAS, TICKETS, ENERGIA, LLAVES usuario
	
    public static void AddCoins(int num)
    {
        AddCoins(num, -1);
    }

    /// <summary>
    /// A room of -1 updates only the period-coins statistic, and a room of 0 or more also updates
    /// that room's statistic.
    /// </summary>
    public static void AddCoins(int num, int room)
    {
        UpdateUserStatisticsCoins(PlayerController.Instance.GetCoins(), PlayerController.Instance.GetPeriodCoins(), PlayerController.Instance.GetPeriodCoinsRoom(room), room);
    }

    
    public static void SubtractCoins(int num)
    {
		// Passes room -1 and 0 room coins, so only the global period-coins statistic changes.
		UpdateUserStatisticsCoins(PlayerController.Instance.GetCoins(), PlayerController.Instance.GetPeriodCoins(), 0, -1);
    }


    public static void AddTickets(int num)
    {
        // Like the coin methods, the ticket methods ignore num and send the current ticket total.
        UpdateUserStatisticsTickets(PlayerController.Instance.GetTickets());
    }

    public static void SubtractTickets(int num)
    {
		UpdateUserStatisticsTickets(PlayerController.Instance.GetTickets());
    }

    public static void AddEnergy(int num)
    {
    }

    public static void SubtractEnergy(int num)
    {
    }


    public static void AddKeys(int num)
    {
    }

    public static void SubtractKeys(int num)
    {
    }


    /// <summary>
    /// Needs both a login and an initialized server time before anything is sent. The statistic
    /// names end with the room group suffix, so room 3 with suffix S writes "Room3" followed by S.
    /// SocialController.SendScore runs whether or not the request was sent.
    /// </summary>
    public static void UpdateUserStatisticsCoins(int coins, int periodCoins, int periodCoinsRoom, int room)
    {
        if (IsLoggedIn() && IsServerTimeInit())
        {
            var request = new UpdatePlayerStatisticsRequest();
            var stats = new List<StatisticUpdate>();

            var statUpdate = new StatisticUpdate();
            statUpdate.StatisticName = "PeriodCoins" + InfoController.Instance.GetRoomGroup().sufix;
            statUpdate.Value = periodCoins;
            // Every call includes the period-coins statistic; the room statistic is added to the
            // same list only for a room of 0 or more.
            stats.Add(statUpdate);

            request.Statistics = stats;

            if (room >= 0)
            {
                var statUpdate2 = new StatisticUpdate();
                statUpdate2.StatisticName = "Room" + room + InfoController.Instance.GetRoomGroup().sufix;
                statUpdate2.Value = periodCoinsRoom;
                stats.Add(statUpdate2);

                request.Statistics = stats;
            }

        
            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Coins] " + result);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] UpdateUserStatistics Coins error: " + _error.Error + " " + _error.ErrorMessage);

            });
        }
        SocialController.SendScore(periodCoins);
    }

    /// <summary>
    /// Unlike coins, tickets need only a login and do not wait for server time.
    /// </summary>
    public static void UpdateUserStatisticsTickets(int tickets)
    {
        if (IsLoggedIn())
        {
            var request = new UpdatePlayerStatisticsRequest();
            var stats = new List<StatisticUpdate>();

            var statUpdate = new StatisticUpdate();
            statUpdate.StatisticName = "Tickets";
            statUpdate.Value = tickets;
            stats.Add(statUpdate);

            request.Statistics = stats;
            
            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Tickets] " + result);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] UpdateUserStatistics Tickets error: " + _error.Error + " " + _error.ErrorMessage);

            });
        }
    }


    /// <summary>
    /// Reports amount as the Pagadors statistic, gated by login and by the market comparison below.
    /// </summary>
    public static void UpdateUserStatisticsPagadors(int amount)
    {
        if (IsLoggedIn())
        {
            if (AndroidMarket.GooglePlay.Equals(AndroidMarket.Amazon) || 
                AndroidMarket.GooglePlay.Equals(AndroidMarket.SamsungApps))
            {
                var request = new UpdatePlayerStatisticsRequest();
                var stats = new List<StatisticUpdate>();

                var statUpdate = new StatisticUpdate();
                statUpdate.StatisticName = "Pagadors";
                statUpdate.Value = amount;
                stats.Add(statUpdate);

                request.Statistics = stats;

                PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
                {
                    UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Pagadors] " + result);
                }, (_error) =>
                {
                    UnityEngine.Debug.Log("[PLAYFAB] UpdateUserStatistics Pagadors error: " + _error.Error + " " + _error.ErrorMessage);

                });
            }
        }
    }
    
    public static void UpdateUserStatisticsLocale(int locale)
    {
        if (IsLoggedIn())
        {
            UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Locale]");

            var request = new UpdatePlayerStatisticsRequest();
            var stats = new List<StatisticUpdate>();

            var statUpdate = new StatisticUpdate();
            statUpdate.StatisticName = "Locale";
            // Sends the locale integer itself as the value, which is why callers parse the
            // player's locale string first.
            statUpdate.Value = locale;
            stats.Add(statUpdate);

            request.Statistics = stats;

            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Locale] " + result);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] UpdateUserStatistics Locale error: " + _error.Error + " " + _error.ErrorMessage);

            });
        }
    }
    
    public static void UpdateUserStatisticsPlatform()
    {
        if (IsLoggedIn())
        {
            UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Platform]");

            // Sends the numeric value of the RuntimePlatform enum, not its name.
            int auxPlatform = (int)Application.platform;
            
            var request = new UpdatePlayerStatisticsRequest();
            var stats = new List<StatisticUpdate>();

            var statUpdate = new StatisticUpdate();
            statUpdate.StatisticName = "Platform";
            statUpdate.Value = auxPlatform;
            stats.Add(statUpdate);

            request.Statistics = stats;

            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB UpdateUserStatistics Platform] " + result);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] UpdateUserStatistics Platform error: " + _error.Error + " " + _error.ErrorMessage);

            });
        }
    }

    // LEADERBOARDS

    public delegate void GetLeaderboardCoinsCallBack(List<PlayerLeaderboardEntry> players);
    public delegate void GetLeaderboardPositionCallBack(PlayerLeaderboardEntry player);
    public delegate void GetFriendLeaderboardPositionCallBack(PlayerLeaderboardEntry player);
    public delegate void GetLeaderboardRoomCallBack(List<PlayerLeaderboardEntry> players);

    /// <summary>
    /// Asks for the top 50 of the group's period-coins statistic with display names and avatar
    /// URLs. The cached-list check after the request runs before the reply arrives. After an
    /// earlier success, the callback therefore fires first with the old list and then again with
    /// the new one, so callers must accept two calls.
    /// </summary>
    public static void GetLeaderboardCoins(GetLeaderboardCoinsCallBack callback)
    {
        if (IsLoggedIn())
        {
            PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest {
                StatisticName = "PeriodCoins" + InfoController.Instance.GetRoomGroup().sufix, MaxResultsCount = 50,
                ProfileConstraints = new PlayerProfileViewConstraints
                {
                    ShowDisplayName = true,
                    ShowAvatarUrl = true
                }
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetLeaderboardCoins] " + result);

                leaderboardCoins = result.Leaderboard;
                // With no braces, both ifs guard the callback, so a null leaderboard in the reply
                // reaches no one.
                if (leaderboardCoins != null)
                if (callback != null)
                    callback(result.Leaderboard);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetLeaderboardCoins error: " + _error.Error + "\n" + _error.ErrorMessage);
                UnityEngine.Debug.Log("[PLAYFAB] GetLeaderboardCoins error: " + _error.ErrorDetails);
            });
            
            // On the very first call the cache is null, so the callback fires only once, on a
            // successful reply, and not at all on error.
            if (leaderboardCoins != null)
            if (callback != null)
                callback(leaderboardCoins);
        }
    }

    public static void GetFriendLeaderboardCoins(GetLeaderboardCoinsCallBack callback)
    {
        if (IsLoggedIn())
        {
            // Facebook friends are included only while FacebookController reports a login, so the
            // ranking can change with that state.
            PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest() {
                StatisticName = "PeriodCoins" + InfoController.Instance.GetRoomGroup().sufix,
                MaxResultsCount = 50,
                IncludeFacebookFriends = FacebookController.IsLoggedIn(),
                ProfileConstraints = new PlayerProfileViewConstraints()
                {
                    ShowDisplayName = true,
                    ShowAvatarUrl = true
                }
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetFriendLeaderboard] " + result);

                friendsLeaderboardCoins = result.Leaderboard;
                // Unlike the global board, this reply reaches the callback even when its
                // leaderboard is null.
                if (callback != null)
                    callback(result.Leaderboard);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetFriendLeaderboard error: " + _error.Error + " " + _error.ErrorMessage);

            });

            if (friendsLeaderboardCoins != null)
                if (callback != null) 
                    callback(friendsLeaderboardCoins);
        }
    }

    public static void GetLeaderboardPosition(GetLeaderboardPositionCallBack callback)
    {
        if (IsLoggedIn())
        {
            // Asks for one entry around the player, which returns the player's own row. It stores
            // the 1-based rank, so Position 4 becomes 5, and keeps the entry for the cached
            // callback.
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest {
                StatisticName = "PeriodCoins" + InfoController.Instance.GetRoomGroup().sufix,
                MaxResultsCount = 1
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetLeaderboard] " + result);

				// An empty reply updates nothing and triggers no callback from the response.
				if (result.Leaderboard.Count > 0)
				{
					leaderboardPosition = result.Leaderboard[0].Position + 1;
                    _PlayerLeaderboardEntry = result.Leaderboard[0];
                    if (callback != null)
                        callback(result.Leaderboard[0]);
				}
                
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetLeaderboard error: " + _error.Error + " " + _error.ErrorMessage);

            });

            if (_PlayerLeaderboardEntry != null)
                if (callback != null) 
                    callback(_PlayerLeaderboardEntry);
        }
    }

    public static void GetFriendLeaderboardPosition(GetFriendLeaderboardPositionCallBack callback)
    {
        if (IsLoggedIn())
        {
            // Same one-entry lookup as GetLeaderboardPosition, limited to friends, with Facebook
            // friends added when logged in there.
            PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(new GetFriendLeaderboardAroundPlayerRequest {
                StatisticName = "PeriodCoins" + InfoController.Instance.GetRoomGroup().sufix,
                MaxResultsCount = 1,
                IncludeFacebookFriends = FacebookController.IsLoggedIn()
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetFriendLeaderboardPosition] " + result);
					
				if (result.Leaderboard.Count > 0)
				{
					friendLeaderboardPosition = result.Leaderboard[0].Position + 1;
					_PlayerFriendLeaderboardEntry = result.Leaderboard[0];
					if (callback != null)
						callback(result.Leaderboard[0]);
				}
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetFriendLeaderboardPosition error: " + _error.Error + " " + _error.ErrorMessage);

            });

            if (_PlayerFriendLeaderboardEntry != null)
                if (callback != null) 
                    callback(_PlayerFriendLeaderboardEntry);
        }
    }

    
    
    
    
    /// <summary>
    /// Same fetch-and-cache pattern as GetLeaderboardCoins, for a statistic named "Room" plus room
    /// number plus group suffix, cached per room.
    /// </summary>
    public static void GetLeaderboardRoom(int room, GetLeaderboardRoomCallBack callback)
    {
        if (IsLoggedIn())
        {
            PlayFab.PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest {
                StatisticName = "Room" + room + InfoController.Instance.GetRoomGroup().sufix,
                MaxResultsCount = 50,
                ProfileConstraints = new PlayerProfileViewConstraints()
                {
                    ShowDisplayName = true,
                    ShowAvatarUrl = true
                }
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetLeaderboard Room] " + result);

                leaderboardRoom[room] = result.Leaderboard;
                if (leaderboardRoom[room] != null)
                    if (callback != null)
                        callback(result.Leaderboard);
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetLeaderboard Room error: " + _error.Error + " " + _error.ErrorMessage);

            });
            
            // Reads the cache only when the room has an entry, so a room never fetched before gets
            // no immediate callback.
            if (leaderboardRoom.ContainsKey(room))
            if (leaderboardRoom[room] != null)
                if (callback != null) 
                    callback(leaderboardRoom[room]);
        }
    }
    /// <summary>
    /// Caches the entry per room, but the rank is kept in a single field shared by all rooms.
    /// </summary>
    public static void GetRoomLeaderboardPosition(int room, GetLeaderboardPositionCallBack callback)
    {
        if (IsLoggedIn())
        {
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest {
                StatisticName = "Room" + room + InfoController.Instance.GetRoomGroup().sufix,
                MaxResultsCount = 1
            }, (result) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB GetRoomLeaderboardPosition] " + result);

                if (result.Leaderboard.Count > 0)
				{
					leaderboardRoomPosition = result.Leaderboard[0].Position + 1;
					_PlayerRoomLeaderboardEntry[room] = result.Leaderboard[0];
					if (callback != null)
						callback(result.Leaderboard[0]);
				}
            }, (_error) =>
            {
                UnityEngine.Debug.Log("[PLAYFAB] GetRoomLeaderboardPosition error: " + _error.Error + " " + _error.ErrorMessage);

            });
            
            if (_PlayerRoomLeaderboardEntry.ContainsKey(room))
            if (_PlayerRoomLeaderboardEntry[room] != null)
                if (callback != null) 
                    callback(_PlayerRoomLeaderboardEntry[room]);
        }
    }
	
	// FRIENDS

	public delegate void GetFriendsCallBack(List<FriendInfo> players);
	public delegate void AddFriendCallBack();
	/// <summary>
	/// Fetches friends with names and avatars and rebuilds the friends id list from the reply. The
	/// new list replaces the old one, including ids that AddFriend appended in the meantime. The
	/// callback follows the same cached-first, fresh-later pattern as the leaderboards.
	/// </summary>
	public static void GetFriendsList(GetFriendsCallBack callback)
	{
		if (IsLoggedIn())
		{
			PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest()  
				{
                    IncludeSteamFriends = false,
                    ProfileConstraints = new PlayerProfileViewConstraints() {ShowAvatarUrl=true, ShowDisplayName = true},
					IncludeFacebookFriends = FacebookController.IsLoggedIn()
				}, (result) =>
				{
					UnityEngine.Debug.Log("[PLAYFAB GetFriendsList] " + result);
					friends = new List<string>();
					foreach (FriendInfo friendInfo in result.Friends)
					{
						UnityEngine.Debug.Log("[PLAYFAB Friend] " + friendInfo.TitleDisplayName);
						if (friendInfo.FacebookInfo != null)
						{
							UnityEngine.Debug.Log("[PLAYFAB Friend] " + friendInfo.FacebookInfo.FullName);
						}
						friends.Add(friendInfo.FriendPlayFabId);
					}
					friendList = result.Friends;
					if (callback != null)
						callback(result.Friends);
				}, (_error) =>
				{
					UnityEngine.Debug.Log("[PLAYFAB] GetFriendsList error: " + _error.Error + " " + _error.ErrorMessage);

				});

			if (friendList != null)
				if (callback != null) 
					callback(friendList);
			
		}
	}
				
	/// <summary>
	/// After the server accepts, appends the id to friends and sets FriendsContent.refreshList. On
	/// failure neither happens and the callback is not called.
	/// </summary>
	public static void AddFriend(string playerId, AddFriendCallBack callback)
	{		
		if (IsLoggedIn())
		{
			UnityEngine.Debug.Log("[PLAYFAB AddFriend] " + playerId);
			PlayFabClientAPI.AddFriend(new AddFriendRequest()
			{
				FriendPlayFabId = playerId
			}, (result) =>
			{
				UnityEngine.Debug.Log("[PLAYFAB AddFriend] " + result);
				FriendsContent.refreshList = true;
				// No duplicate check here, so an id added twice appears twice in friends and in
				// GetFriendIds.
				friends.Add(playerId);
				if (callback != null)
				{
					callback();
				}
			}, (_error) =>
			{
				UnityEngine.Debug.Log("[PLAYFAB] AddFriend error: " + _error.Error + " " + _error.ErrorMessage);
			});
		}
	}
				
	/// <summary>
	/// Removes the id locally only after the server confirms, then sets the refresh flag and calls
	/// UnfollowFriend. List.Remove drops only the first matching occurrence.
	/// </summary>
	public static void RemoveFriend(string playerId)
	{
		if (IsLoggedIn())
		{
			UnityEngine.Debug.Log("[PLAYFAB RemoveFriend] " + playerId);
			PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest()
			{
				FriendPlayFabId = playerId
			}, (result) =>
			{
				UnityEngine.Debug.Log("[PLAYFAB RemoveFriend] " + playerId + "-" + result);
				if(friends.Contains(playerId))
				{
					UnityEngine.Debug.Log("[PLAYFAB RemoveFriend Contains]");
					friends.Remove(playerId);
				}
				FriendsContent.refreshList = true;
				UnfollowFriend(playerId);
				
			}, (_error) =>
			{
				UnityEngine.Debug.Log("[PLAYFAB] RemoveFriend error: " + _error.Error + " " + _error.ErrorMessage);

			});
		}
	}
				
	/// <summary>
	/// The current player counts as a friend of itself. playerId must not be null, since Equals is
	/// called on it.
	/// </summary>
	public static bool IsFriend(string playerId)
	{
		if(playerId.Equals(PlayFabId))
		{
			return true;
		}
		else
		{
			return friends.Contains(playerId);
		}
	}
			
	public static string[] GetFriendIds()
	{
		// Returns a copy, so changing the array leaves the friend list as it is.
		return friends.ToArray();
	}

	public delegate void ReportPlayerCallBack();
	public delegate void ReportPlayerErrorCallBack();
	
    /// <summary>
    /// Runs without a login check, and both callbacks may be null.
    /// </summary>
    public static void ReportPlayer(string ReporteeId, string Comment, ReportPlayerCallBack callback, ReportPlayerErrorCallBack errorCallback)  
    { 
		PlayFabClientAPI.ReportPlayer(new ReportPlayerClientRequest()   
		{
			ReporteeId = ReporteeId,
            Comment = Comment
		}, (result) =>
		{
            UnityEngine.Debug.Log("[PLAYFAB ReportPlayer] " + result);
            if (callback != null)
                callback();
		}, (_error) =>
		{
            UnityEngine.Debug.Log("[PLAYFAB] ReportPlayer error: " + _error.Error + " " + _error.ErrorMessage);
            if (errorCallback != null)
                errorCallback();
		});
        
	}
    
	
	public static void FollowFriend(string _friendId)
	{
	}
    
	public static void UnfollowFriend(string _friendId)
	{
	}
    
    /// <summary>
    /// Builds the avatar URL from a two-digit index, so avatar 7 gives avatar07.png and 12 gives
    /// avatar12.png. Avatar 0 with a Facebook picture uses that picture's URL instead. The early
    /// return compares only the index, so a new Facebook URL while the avatar stays 0 is not sent.
    /// </summary>
    public static void UpdateAvatarUrl(string fbImageUrl, int avatar)
    {
        if (avatar == lastSendAvatar)
        {
            return;
        }

        
                                                       
        string avatarUrl = "https://avatars.example/img/avatars/avatar";

        if (avatar < 10)
        {
            avatarUrl += "0" + avatar + ".png";
        }
        else
        {
            avatarUrl += avatar + ".png";
        }

        if (avatar == 0 && !string.IsNullOrEmpty(fbImageUrl))
        {
            avatarUrl = fbImageUrl;
        }
        
        UnityEngine.Debug.Log("[PLAYFAB UpdateAvatarUrl] " + avatarUrl);
        
        PlayFabClientAPI.UpdateAvatarUrl(new UpdateAvatarUrlRequest()   
        {
            ImageUrl = avatarUrl
        }, (result) =>
        {
            // The index is recorded only on success, so after a failed upload the same avatar is
            // tried again on the next call.
            lastSendAvatar = avatar;
            UnityEngine.Debug.Log("[PLAYFAB UpdateAvatarUrl] " + result);
        }, (_error) =>
        {
            UnityEngine.Debug.Log("[PLAYFAB] UpdateAvatarUrl error: " + _error.Error + " " + _error.ErrorMessage);
        });
    }
}
