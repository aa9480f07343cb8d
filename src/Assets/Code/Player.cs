/*
 * Holds one player's profile and converts it to and from string-keyed PlayFab user data records.
 * ToDictionaryJSON writes a few frequently changed fields under their own keys and all other
 * fields as one serialized blob under "player"; it clears those fields while serializing and then
 * puts them back. ToObjectJSON reads that layout back: it deserializes the blob first, then
 * overwrites fields from their separate keys. When there is no "player" key it hands off to
 * ToObject, which reads one key per field. Both readers size collectedItems from the room count in
 * InfoController's GameInfo, so that data must be loaded before a player is read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Player
{

    public string playerId = "";
    public string playerName = "";
    /// <summary>
    /// ToObject replaces this "0" default only when a "locale" key is present.
    /// </summary>
    public string locale = "0";

    /// <summary>
    /// These two are marked NonSerialized. Of the two, ToObject reads back only fbPicture, from its
    /// own key; neither reader here sets fbName.
    /// </summary>
    [NonSerialized]
    public string fbName = "";
    [NonSerialized]
    public string fbPicture = "";

    /// <summary>
    /// ToObject fills these by splitting a comma-separated value. They stay null when the key is
    /// missing or its value is null. Array2String is the matching joiner.
    /// </summary>
    public string[] friendsFollowing;
    public string[] friendsBloqued;
    public int birthDay;
    public int birthMonth;
    public int birthYear;
    public int avatar;
    public int coins;
    public int tickets;
    public int energy;
    public int keys;
    public int xp;
    public int level;
    public int totalGames;
    public int totalLines;
    public int totalDoubleLines;
    public int totalBingos;
    public int periodLines;
    public int periodDoubleLines;
    public int periodBingos;
    public DateTime periodNextResetTime;
    public int totalChatMessages;
    public int totalPrivateChatMessages;
    /// <summary>
    /// Stays -1 unless a "selectedRoom" key is read.
    /// </summary>
    public int selectedRoom = -1;
    public int limitedDeal;
    public DateTime limitedDealExpireTime;
    public DateTime rewardLeftTime;
    public int rewardDaysCollected;
    public DateTime rewardLastCollectedTime;

    /// <summary>
    /// Has one row per room and 8 columns. It is flattened row-major with "|" as the separator, so
    /// room 1, item 2 sits at flat index 1*8+2 = 10.
    /// </summary>
    public bool[,] collectedItems;

    public int rewardedVideos;
    public int timesPlayed;

    /// <summary>
    /// A stored value that matches none of Contact, Done or DontAskMore is read as NotYet.
    /// </summary>
    public AppRated appRated;
    public DateTime appRateLastAskedTime;
    public int rate;

    public DateTime adsLastShowTime;

    public bool isPayer;
    public string currency = "";
    public float amount;

    public int offlineVelocity = 2;
    public bool offlineOnly = false;
    public bool oneTimeDeal = false;
    public bool chatBanned = false;

    /// <summary>
    /// The two layouts store this differently. The blob layout writes it "|"-terminated under "RL";
    /// the per-key layout reads it comma-separated under "roomLeaderboards" through
    /// String2IntArray.
    /// </summary>
    public int[] roomLeaderboards;
    public bool noRepeatNumbers;

    public DateTime created;
    public DateTime updated;
    public DateTime tomZodi = DateTime.MinValue;

    /// <summary>
    /// Both consents default to true and their timestamps to DateTime.MinValue. ToObject replaces
    /// each one only when its own key exists.
    /// </summary>
    public bool gdprAdsConsent = true;
    public bool gdprAnalyticsConsent = true;
    public DateTime gdprAdsConsentUpdated = DateTime.MinValue;
    public DateTime gdprAnalyticsConsentUpdated = DateTime.MinValue;
    
    public bool tutorial = true;

    public Dictionary<string, ActionState> rewardedActions = new Dictionary<string, ActionState>();

    /// <summary>
    /// Assigns a fresh, empty dictionary, so ToObject can add reward entries straight away without
    /// creating one.
    /// </summary>
    public Player()
    {
        rewardedActions = new Dictionary<string, ActionState>();
    }

    /// <summary>
    /// Builds the save record. Each separately stored field is written under its key, saved in a
    /// local and then cleared, so the serialized blob carries 0, null or MinValue for it. The
    /// separate key is therefore the only place its real value is kept. All cleared fields are put
    /// back before returning.
    /// </summary>
    public Dictionary<string, string> ToDictionaryJSON()
    {
        Dictionary<string, string> playerData = new Dictionary<string, string>();

        // The same write, save and clear pattern repeats for each field down to updated. Each
        // cleared field must be restored in the block after serialization.
        playerData["coins"] = this.coins.ToString();
        int playerCoins = this.coins;
        this.coins = 0;
        playerData["tickets"] = this.tickets.ToString();
        int playerTickets = this.tickets;
        this.tickets = 0;
        // Energy and keys use the short keys "EN" and "KE" here, and ToObjectJSON reads the same
        // keys. The per-key layout read by ToObject uses "energy" and "keys" instead.
        playerData["EN"] = this.energy.ToString();
        int playerEnergy = this.energy;
        this.energy = 0;
        playerData["KE"] = this.keys.ToString();
        int playerKeys = this.keys;
        this.keys = 0;
        playerData["totalGames"] = this.totalGames.ToString();
        int playerTotalGames = this.totalGames;
        this.totalGames = 0;
        
        // Every cell is written as "True" or "False" followed by "|", so the string ends in a
        // separator. With 2 rooms that gives 16 values, and Split on read returns 17 pieces, the
        // last one empty. A null collectedItems makes GetLength throw here.
        string collectedItemsString = "";
        for (int r = 0; r < this.collectedItems.GetLength(0); r++)
        {
            for (int i = 0; i < this.collectedItems.GetLength(1); i++)
            {
                collectedItemsString += this.collectedItems[r, i].ToString() + "|";
            }
        }
        playerData["collectedItems"] = collectedItemsString;
        bool[,] playerCollectedItems = this.collectedItems;
        this.collectedItems = null;



        string rewardedActionsString = "";
        // Each entry becomes "name:State|". On read, only pieces that split on ':' into exactly
        // two parts are kept.
        foreach (string reward in this.rewardedActions.Keys)
        {
            rewardedActionsString += reward + ":" + this.rewardedActions[reward].ToString() + "|";
        }
        playerData["rewardedActions"] = rewardedActionsString;
        Dictionary<string, ActionState> playerRewardedActions = this.rewardedActions;
        this.rewardedActions = null;



        // A null array is treated as empty and gives "". For example, [5,0,12] becomes "5|0|12|".
        // The reader relies on that trailing separator to size its array.
        string leaderboardsString = "";
        foreach (int leaderboard in this.roomLeaderboards ?? new int[0])
        {
            leaderboardsString += leaderboard.ToString() + "|";
        }
        playerData["RL"] = leaderboardsString;
        int[] playerRoomLeaderboards = this.roomLeaderboards;
        this.roomLeaderboards = null;




        // Formatted with UtilsBingo.ci. ToObjectJSON parses it back with
        // UtilsBingo.Parse2DateTime.
        playerData["updated"] = this.updated.ToString(UtilsBingo.ci);
        DateTime playerUpdated = this.updated;
        this.updated = DateTime.MinValue;

        // Serializes the whole object while the nine fields above are cleared, so the blob holds
        // every other field.
        playerData["player"] = UtilsBingo.GetSerializer().SerializeObject(this);

        
        // Restores each saved value so the in-memory player is unchanged by the call. This runs
        // only after SerializeObject has returned.
        this.coins = playerCoins;
        this.tickets = playerTickets;
        this.energy = playerEnergy;
        this.keys = playerKeys;
        this.totalGames = playerTotalGames;
        this.collectedItems = playerCollectedItems;
        this.rewardedActions = playerRewardedActions;
        this.roomLeaderboards = playerRoomLeaderboards;
        this.updated = playerUpdated;

        return playerData;
    }

    /// <summary>
    /// Returns null for a null or empty record. A record without a "player" key is treated as the
    /// per-key layout and sent to ToObject.
    /// </summary>
    public static Player ToObjectJSON(Dictionary<string, PlayFab.ClientModels.UserDataRecord> playerDictionary)
    {
        if (playerDictionary == null || playerDictionary.Count == 0)
        {
            return null;
        }

        Player player = new Player();

        if (!playerDictionary.ContainsKey("player"))
        {
            return ToObject(playerDictionary);
        }

        // The blob supplies every field. The fields that ToDictionaryJSON cleared come back as 0,
        // null or MinValue and are replaced below only when their own key exists; otherwise the
        // cleared value stays.
        player = UtilsBingo.GetSerializer().DeserializeObject<Player>(playerDictionary["player"].Value);
        if (playerDictionary.ContainsKey("coins"))
        {
            // Int32.Parse has no catch here. A non-numeric stored value throws FormatException out
            // of this method.
            player.coins = Int32.Parse(playerDictionary["coins"].Value);
        }
        if (playerDictionary.ContainsKey("tickets"))
        {
            player.tickets = Int32.Parse(playerDictionary["tickets"].Value);
        }
        if (playerDictionary.ContainsKey("EN"))
        {
            player.energy = Int32.Parse(playerDictionary["EN"].Value);
        }
        if (playerDictionary.ContainsKey("KE"))
        {
            player.keys = Int32.Parse(playerDictionary["KE"].Value);
        }
        if (playerDictionary.ContainsKey("totalGames"))
        {
            player.totalGames = Int32.Parse(playerDictionary["totalGames"].Value);
        }

        // Always rebuilt at the current room count with 8 slots per room, whatever size was saved.
        // New bool cells already start false; the loop sets them explicitly anyway.
        player.collectedItems = new bool[Singleton<InfoController>.Instance.GameInfo.Rooms.Length, 8];
        for (int r = 0; r < player.collectedItems.GetLength(0); r++)
        {
            for (int i = 0; i < player.collectedItems.GetLength(1); i++)
            {
                player.collectedItems[r, i] = false;
            }
        }
        if (playerDictionary.ContainsKey("collectedItems"))
        {
            // Reads cell [r,i] from flat index r*8+i. Only the exact text "True" sets a cell.
            // Pieces past the grid are ignored, and cells with no piece stay false. For example,
            // "True|False|" with 2 rooms gives ["True","False",""], so only [0,0] is true.
            string[] items = playerDictionary["collectedItems"].Value.Split('|');
            for (int r = 0; r < player.collectedItems.GetLength(0); r++)
            {
                for (int i = 0; i < player.collectedItems.GetLength(1); i++)
                {
                    if ((r * 8 + i) < items.Length)
                    {
                        if (items[(r * 8 + i)].Equals(bool.TrueString))
                        {
                            player.collectedItems[r, i] = true;
                        }
                    }
                }
            }
        }

        if (playerDictionary.ContainsKey("rewardedActions"))
        {
            // A new dictionary is needed because the blob was written while this field was null.
            player.rewardedActions = new Dictionary<string, ActionState>();

            string[] rewards = playerDictionary["rewardedActions"].Value.Split('|');
            foreach (string reward in rewards)
            {
                string[] keyValue = reward.Split(':'); ;
                if (keyValue.Length == 2)
                {
                    if (keyValue[1].Equals(ActionState.Collected.ToString()))
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Collected;
                    }
                    else if (keyValue[1].Equals(ActionState.Done.ToString()))
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Done;
                    }
                    else
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Todo;
                    }
                }
            }
        }

        if (playerDictionary.ContainsKey("RL"))
        {
            string[] leaderboards = playerDictionary["RL"].Value.Split('|');
            if(leaderboards.Length > 0)
            {
                // The length is one less than the piece count because the writer ends every value
                // with "|". For example, "5|0|12|" splits into 4 pieces and gives a 3-element
                // array. An empty value splits into [""] and gives a 0-element array.
                player.roomLeaderboards = new int[leaderboards.Length - 1];
                for (int r = 0; r < leaderboards.Length; r++)
                {
                    int coins = 0;
                    try {
                        // A non-numeric piece becomes 0. This includes the trailing empty piece,
                        // which the bounds check then skips.
                        coins = Int32.Parse(leaderboards[r]);
                    } catch (FormatException) {
                        coins = 0;
                    }

                    if (r < player.roomLeaderboards.Length)
                    {
                        player.roomLeaderboards[r] = coins;
                    }
                }
            }
        }

        if (playerDictionary.ContainsKey("updated"))
        {
            player.updated = UtilsBingo.Parse2DateTime(playerDictionary["updated"].Value);
        }

        return player;
    }


    /// <summary>
    /// Reads the per-key layout, one key per field. A field whose key is missing keeps its
    /// constructor or field-initializer default. Int32.Parse and bool.Parse calls have no catch, so
    /// a malformed value throws out of this method.
    /// </summary>
    public static Player ToObject(Dictionary<string, PlayFab.ClientModels.UserDataRecord> playerDictionary)
    {
        if (playerDictionary == null || playerDictionary.Count == 0)
        {
            return null;
        }

        Player player = new Player();

        // playerId is copied only when PlayerController.IAmAnAdmin is false; otherwise it stays
        // "".
        if(!PlayerController.IAmAnAdmin && playerDictionary.ContainsKey("playerId"))
        {
            player.playerId = playerDictionary["playerId"].Value;
        }

        if (playerDictionary.ContainsKey("playerName"))
        {
            player.playerName = playerDictionary["playerName"].Value;
        }

        if(playerDictionary.ContainsKey("locale"))
        {
            player.locale = playerDictionary["locale"].Value;
        }

        if (playerDictionary.ContainsKey("fbPicture"))
        {
            player.fbPicture = playerDictionary["fbPicture"].Value;
        }

        if (playerDictionary.ContainsKey("friendsFollowing"))
        {
            if(playerDictionary["friendsFollowing"].Value != null)
            {
                // Splitting an empty string returns a one-element array holding "", not an empty
                // array.
                player.friendsFollowing = playerDictionary["friendsFollowing"].Value.Split(','); ;
            }
        }

        if (playerDictionary.ContainsKey("friendsBloqued"))
        {
            if (playerDictionary["friendsBloqued"].Value != null)
            {
                player.friendsBloqued = playerDictionary["friendsBloqued"].Value.Split(','); ;
            }
        }

        if (playerDictionary.ContainsKey("birthDay"))
        {
            player.birthDay = Int32.Parse(playerDictionary["birthDay"].Value);
        }

        if (playerDictionary.ContainsKey("birthMonth"))
        {
            player.birthMonth = Int32.Parse(playerDictionary["birthMonth"].Value);
        }

        if (playerDictionary.ContainsKey("birthYear"))
        {
            player.birthYear = Int32.Parse(playerDictionary["birthYear"].Value);
        }

        if (playerDictionary.ContainsKey("avatar"))
        {
            player.avatar = Int32.Parse(playerDictionary["avatar"].Value);
        }

        if (playerDictionary.ContainsKey("coins"))
        {
            player.coins = Int32.Parse(playerDictionary["coins"].Value);
        }

        if (playerDictionary.ContainsKey("tickets"))
        {
            player.tickets = Int32.Parse(playerDictionary["tickets"].Value);
        }

        // This layout uses the full key names "energy" and "keys", not the "EN" and "KE" used by
        // the blob layout.
        if (playerDictionary.ContainsKey("energy"))
        {
            player.energy = Int32.Parse(playerDictionary["energy"].Value);
        }

        if (playerDictionary.ContainsKey("keys"))
        {
            player.keys = Int32.Parse(playerDictionary["keys"].Value);
        }

        if (playerDictionary.ContainsKey("xp"))
        {
            player.xp = Int32.Parse(playerDictionary["xp"].Value);
        }

        if (playerDictionary.ContainsKey("level"))
        {
            player.level = Int32.Parse(playerDictionary["level"].Value);
        }

        if (playerDictionary.ContainsKey("totalGames"))
        {
            player.totalGames = Int32.Parse(playerDictionary["totalGames"].Value);
        }

        if (playerDictionary.ContainsKey("totalLines"))
        {
            player.totalLines = Int32.Parse(playerDictionary["totalLines"].Value);
        }

        if (playerDictionary.ContainsKey("totalDoubleLines"))
        {
            player.totalDoubleLines = Int32.Parse(playerDictionary["totalDoubleLines"].Value);
        }

        if (playerDictionary.ContainsKey("totalBingos"))
        {
            player.totalBingos = Int32.Parse(playerDictionary["totalBingos"].Value);
        }



        if (playerDictionary.ContainsKey("periodLines"))
        {
            player.periodLines = Int32.Parse(playerDictionary["periodLines"].Value);
        }

        if (playerDictionary.ContainsKey("periodDoubleLines"))
        {
            player.periodDoubleLines = Int32.Parse(playerDictionary["periodDoubleLines"].Value);
        }

        if (playerDictionary.ContainsKey("periodBingos"))
        {
            player.periodBingos = Int32.Parse(playerDictionary["periodBingos"].Value);
        }

        // Date fields here are all parsed with UtilsBingo.Parse2DateTime, which is also how the
        // blob layout reads "updated".
        if (playerDictionary.ContainsKey("periodNextResetTime"))
        {
            player.periodNextResetTime = UtilsBingo.Parse2DateTime(playerDictionary["periodNextResetTime"].Value);
        }



        if (playerDictionary.ContainsKey("totalChatMessages"))
        {
            player.totalChatMessages = Int32.Parse(playerDictionary["totalChatMessages"].Value);
        }

        if (playerDictionary.ContainsKey("totalPrivateChatMessages"))
        {
            player.totalPrivateChatMessages = Int32.Parse(playerDictionary["totalPrivateChatMessages"].Value);
        }

        if (playerDictionary.ContainsKey("limitedDeal"))
        {
            player.limitedDeal = Int32.Parse(playerDictionary["limitedDeal"].Value);
        }

        if (playerDictionary.ContainsKey("limitedDealExpireTime"))
        {
            player.limitedDealExpireTime = UtilsBingo.Parse2DateTime(playerDictionary["limitedDealExpireTime"].Value);
        }

        if (playerDictionary.ContainsKey("rewardLeftTime"))
        {
            player.rewardLeftTime = UtilsBingo.Parse2DateTime(playerDictionary["rewardLeftTime"].Value);
        }

        if (playerDictionary.ContainsKey("rewardDaysCollected"))
        {
            player.rewardDaysCollected = Int32.Parse(playerDictionary["rewardDaysCollected"].Value);
        }

        if (playerDictionary.ContainsKey("rewardLastCollectedTime"))
        {
            player.rewardLastCollectedTime = UtilsBingo.Parse2DateTime(playerDictionary["rewardLastCollectedTime"].Value);
        }

        if (playerDictionary.ContainsKey("selectedRoom"))
        {
            player.selectedRoom = Int32.Parse(playerDictionary["selectedRoom"].Value);
        }

        // Uses the same grid sizing and "True"-only decoding as ToObjectJSON, with the flat index
        // r*8+i.
        player.collectedItems = new bool[Singleton<InfoController>.Instance.GameInfo.Rooms.Length, 8];
        for (int r = 0; r < player.collectedItems.GetLength(0); r++)
        {
            for (int i = 0; i < player.collectedItems.GetLength(1); i++)
            {
                player.collectedItems[r, i] = false;
            }
        }
        if (playerDictionary.ContainsKey("collectedItems"))
        {
            string[] items = playerDictionary["collectedItems"].Value.Split('|');
            for (int r = 0; r < player.collectedItems.GetLength(0); r++)
            {
                for (int i = 0; i < player.collectedItems.GetLength(1); i++)
                {
                    if((r * 8 + i) < items.Length)
                    {
                        if (items[(r * 8 + i)].Equals(bool.TrueString))
                        {
                            player.collectedItems[r, i] = true;
                        }
                    }
                }
            }
        }

        if (playerDictionary.ContainsKey("rewardedActions"))
        {
            string[] rewards = playerDictionary["rewardedActions"].Value.Split('|');
            foreach (string reward in rewards)
            {
                string[] keyValue = reward.Split(':');;
                if (keyValue.Length == 2)
                {
                    if (keyValue[1].Equals(ActionState.Collected.ToString()))
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Collected;
                    }
                    else if (keyValue[1].Equals(ActionState.Done.ToString()))
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Done;
                    }
                    else
                    {
                        player.rewardedActions[keyValue[0]] = ActionState.Todo;
                    }
                }
            }
        }


        if (playerDictionary.ContainsKey("rewardedVideos"))
        {
            player.rewardedVideos = Int32.Parse(playerDictionary["rewardedVideos"].Value);
        }

        if (playerDictionary.ContainsKey("timesPlayed"))
        {
            player.timesPlayed = Int32.Parse(playerDictionary["timesPlayed"].Value);
        }

        if (playerDictionary.ContainsKey("tutorial"))
        {
            // bool.Parse accepts "True" or "False" in any letter case, with surrounding
            // whitespace. Any other text throws FormatException.
            player.tutorial = bool.Parse(playerDictionary["tutorial"].Value);
        }

        if (playerDictionary.ContainsKey("appRated"))
        {
            string appRatedValue = playerDictionary["appRated"].Value;

            // Compared against the enum names exactly. Any other text, including an empty one,
            // becomes NotYet.
            if (appRatedValue.Equals(AppRated.Contact.ToString()))
            {
                player.appRated = AppRated.Contact;
            }
            else if (appRatedValue.Equals(AppRated.Done.ToString()))
            {
                player.appRated = AppRated.Done;
            }
            else if (appRatedValue.Equals(AppRated.DontAskMore.ToString()))
            {
                player.appRated = AppRated.DontAskMore;
            }
            else
            {
                player.appRated = AppRated.NotYet;
            }
        }

        if (playerDictionary.ContainsKey("appRateLastAskedTime"))
        {
            player.appRateLastAskedTime = UtilsBingo.Parse2DateTime(playerDictionary["appRateLastAskedTime"].Value);
        }

        if (playerDictionary.ContainsKey("rate"))
        {
            player.rate = Int32.Parse(playerDictionary["rate"].Value);
        }

        if (playerDictionary.ContainsKey("adsLastShowTime"))
        {
            player.adsLastShowTime = UtilsBingo.Parse2DateTime(playerDictionary["adsLastShowTime"].Value);
        }

        if (playerDictionary.ContainsKey("isPayer"))
        {
            player.isPayer = bool.Parse(playerDictionary["isPayer"].Value);
        }

        if (playerDictionary.ContainsKey("currency"))
        {
            player.currency = playerDictionary["currency"].Value;
        }

        if (playerDictionary.ContainsKey("amount"))
        {
            // Parsed with UtilsBingo.Parse2Float rather than float.Parse.
            player.amount = UtilsBingo.Parse2Float(playerDictionary["amount"].Value);
        }

        if (playerDictionary.ContainsKey("offlineVelocity"))
        {
            player.offlineVelocity = Int32.Parse(playerDictionary["offlineVelocity"].Value);
        }

        if (playerDictionary.ContainsKey("offlineOnly"))
        {
            player.offlineOnly = bool.Parse(playerDictionary["offlineOnly"].Value);
        }

        if (playerDictionary.ContainsKey("oneTimeDeal"))
        {
            player.oneTimeDeal = bool.Parse(playerDictionary["oneTimeDeal"].Value);
        }

        if (playerDictionary.ContainsKey("chatBanned"))
        {
            player.chatBanned = bool.Parse(playerDictionary["chatBanned"].Value);
        }

        if (playerDictionary.ContainsKey("roomLeaderboards"))
        {
            // Comma-separated here. A non-numeric entry becomes 0 inside String2IntArray.
            player.roomLeaderboards = String2IntArray(playerDictionary["roomLeaderboards"].Value);
        }

        if (playerDictionary.ContainsKey("tomZodi"))
        {
            player.tomZodi = UtilsBingo.Parse2DateTime(playerDictionary["tomZodi"].Value);
        }

        if (playerDictionary.ContainsKey("gdprAdsConsent"))
        {
            player.gdprAdsConsent = bool.Parse(playerDictionary["gdprAdsConsent"].Value);
        }
        if (playerDictionary.ContainsKey("gdprAdsConsentUpdated"))
        {
            player.gdprAdsConsentUpdated = UtilsBingo.Parse2DateTime(playerDictionary["gdprAdsConsentUpdated"].Value);
        }
        if (playerDictionary.ContainsKey("gdprAnalyticsConsent"))
        {
            player.gdprAnalyticsConsent = bool.Parse(playerDictionary["gdprAnalyticsConsent"].Value);
        }
        if (playerDictionary.ContainsKey("gdprAnalyticsConsentUpdated"))
        {
            player.gdprAnalyticsConsentUpdated = UtilsBingo.Parse2DateTime(playerDictionary["gdprAnalyticsConsentUpdated"].Value);
        }
        
        if (playerDictionary.ContainsKey("noRepeatNumbers"))
        {
            player.noRepeatNumbers = bool.Parse(playerDictionary["noRepeatNumbers"].Value);
        }

        if (playerDictionary.ContainsKey("created"))
        {
            player.created = UtilsBingo.Parse2DateTime(playerDictionary["created"].Value);
        }

        if (playerDictionary.ContainsKey("updated"))
        {
            player.updated = UtilsBingo.Parse2DateTime(playerDictionary["updated"].Value);
        }

        return player;
    }



    /// <summary>
    /// Joins with commas and no trailing separator. For example, ["a","b","c"] gives "a,b,c", and a
    /// null or empty array gives "". Its output matches the comma Split that ToObject uses for the
    /// friends lists.
    /// </summary>
    public static string Array2String(string[] array)
    {
        string arrayString = "";
        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (i == 0)
                {
                    arrayString = arrayString + array[i];
                }
                else
                {
                    arrayString = arrayString + "," + array[i];
                }
            }
        }

        return arrayString;
    }

    /// <summary>
    /// Splits on commas and parses each piece. Null or empty input gives an empty array. A piece
    /// that is not a number becomes 0, so "3,x,7" gives [3,0,7]. Only FormatException is caught, so
    /// a piece beyond the int range throws OverflowException.
    /// </summary>
    public static int[] String2IntArray(string arrayString)
    {
        if (string.IsNullOrEmpty(arrayString))
        {
            return new int[0];
        }

        string[] stringArray = arrayString.Split(',');
        int[] intArray = new int[stringArray.Length];

        for(int i = 0; i < stringArray.Length; i++)
        {
            try
            {
                intArray[i] = Int32.Parse(stringArray[i]);
            }
            catch (FormatException)
            {
                intArray[i] = 0;
            }
        }

        return intArray;
    }

}
