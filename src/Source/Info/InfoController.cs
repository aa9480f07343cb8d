/*
 * Singleton that holds the game and economy configuration and a registry of players' names, levels
 * and avatar textures. Awake loads both configs from bundled JSON, indexes boosters by type,
 * registers bots, loads the bundled avatars and picks a room group. LoadFromWeb can later replace
 * the configs with downloaded JSON through coroutines that set shared loaded flags. Player
 * pictures go through a cache keyed by URL, seeded with the bundled avatars, so remote pictures
 * are downloaded once and reused. The rest are lookups over the loaded config: rooms, levels,
 * leaderboard rewards, deal prices and share links.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;
using I2.Loc;
using System;
using UnityEngine.UI;

public class InfoController : Singleton<InfoController> {
    public GameInfo GameInfo;
    public EconomyInfo EconomyInfo;
    /// <summary>
    /// Rebuilt each time GameInfo is replaced. Dictionary.Add throws if two boosters share a type.
    /// </summary>
    private Dictionary<BoosterType, Booster> boostersByType = new Dictionary<BoosterType, Booster>();
    private Dictionary<string, string> playerNames = new Dictionary<string, string>();
    private Dictionary<string, int> playerLevels = new Dictionary<string, int>();
    /// <summary>
    /// Indexed by avatar number 0 to 32, filled by the loop at the end of Awake. Textures and
    /// sprites come from the same resource path.
    /// </summary>
    private Texture2D[] avatarTextures = new Texture2D[33];
    private Sprite[] avatarSprites = new Sprite[33];
    /// <summary>
    /// Current texture per player id. Callers can swap it with ChangePlayerAvatar or a finished
    /// picture download.
    /// </summary>
    private Dictionary<string, Texture> playerTextures = new Dictionary<string, Texture>();
    /// <summary>
    /// Texture cache by URL. Awake seeds it with the hosted avatar URLs mapped to the bundled
    /// textures, so those URLs never trigger a download.
    /// </summary>
    private Dictionary<string, Texture> playerTexturesByURL = new Dictionary<string, Texture>();
    /// <summary>
    /// True for a player id while LoadPlayerPicture is downloading its picture, and false once the
    /// download ends, with or without success.
    /// </summary>
    private Dictionary<string, bool> loadingTextures = new Dictionary<string, bool>();
    /// <summary>
    /// Index into GameInfo.RoomGroups. It stays 0 until SelectRoomGroupByLocaleAndCountry finds a
    /// match or SetRoomGroup changes it.
    /// </summary>
    private int RoomGroup = 0;

    protected InfoController() {
        // Exist only to defeat instantiation.
    }

    private void Awake() {
        GameInfo = Info<GameInfo>.LoadFromJson(readFromResouces("Info/GameInfo_v00002"));
        // Runs before the booster and bot loops, so those work from the completed GameInfo.
        global::GameInfo.CompleteGameInfo(GameInfo);

        EconomyInfo = Info<EconomyInfo>.LoadFromJson(readFromResouces("Info/EconomyInfo_v00002"));

        foreach (Booster item in GameInfo.Boosters) {
            boostersByType.Add(item.type, item);
        }

        foreach (Bot item in GameInfo.Bots) {
            // Bots get level -1, the same value GetPlayerLevel returns for unknown ids. Their
            // textures load from resource paths.
            RegisterPlayerResources(item.botId, item.botName, -1, item.texture);
        }
        SelectRoomGroupByLocaleAndCountry();

        for (int i = 0; i < 33; i++) {
            string path = "Avatars/avatar";
            // Adds a leading zero to one-digit numbers: i=7 gives "Avatars/avatar07" and i=12
            // gives "Avatars/avatar12". The URL below is built the same way with ".png".
            if (i < 10) { path = path + "0" + i; } else { path += i; }
            avatarTextures[i] = Resources.Load<Texture2D>(path);
            avatarSprites[i] = Resources.Load<Sprite>(path);
            string url = "https://www.prirerix.example/luabingo/img/avatars/avatar";
            if (i < 10) { url = url + "0" + i + ".png"; } else { url = url + i + ".png"; }
            playerTexturesByURL[url] = avatarTextures[i];
        }        
    }

    public string LoadFromWeb() {
        // String-named coroutines must match the method names exactly. The two downloads run side
        // by side and each sets its own loaded flag.
        this.StartCoroutine("LoadGameInfo");
        StartCoroutine("LoadEconomyInfo");    
        return "LoadFromWeb";
    }

    private IEnumerator LoadGameInfo() {
        string url = "https://www.prirerix.example/luabingo/INFO/GameInfo_v129.json?d=true";
        // The random reload parameter makes each request URL differ, so a cache won't return an
        // earlier copy.
        UnityWebRequest www = UnityWebRequest.Get(url + "&reload=" + UnityEngine.Random.Range(0, 999999).ToString());
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
            // On failure the GameInfo loaded from resources in Awake stays active. Execution then
            // goes on to set the loaded flags.
            yield return true;
        }
        else {
            GameInfo = Info<GameInfo>.LoadFromJson(www.downloadHandler.text);
            global::GameInfo.CompleteGameInfo(GameInfo);
            // Cleared first, because Add would throw on types already indexed from the earlier
            // config.
            boostersByType.Clear();
            foreach (Booster item in GameInfo.Boosters) {
                boostersByType.Add(item.type, item);
            }
            foreach (Bot item in GameInfo.Bots) {
                // Re-registering bots overwrites their earlier registry entries with the
                // downloaded names and textures.
                RegisterPlayerResources(item.botId, item.botName, -1, item.texture);
            }
            SelectRoomGroupByLocaleAndCountry();
        }
        // Set after both success and failure, so loading screens waiting on them don't stall when
        // the download fails.
        Loading.gameInfoLoaded = true;
        AdminGUI.gameInfoLoaded = true;
        www.Dispose();
    }

    private IEnumerator LoadEconomyInfo() {
        string url = "https://www.prirerix.example/luabingo/INFO/EconomyInfo_v129.json?d=true";
        UnityWebRequest www = UnityWebRequest.Get(url + "&reload=" + UnityEngine.Random.Range(0, 999999).ToString());
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
            yield return true;
        }
        else {
            EconomyInfo = Info<EconomyInfo>.LoadFromJson(www.downloadHandler.text);
        }
        // As with GameInfo, a failed download keeps the bundled EconomyInfo and still marks
        // loading as done.
        Loading.economyInfoLoaded = true;
        AdminGUI.economyInfoLoaded = true;
        www.Dispose();
    }

    private string readFromResouces(string file_path) {
        // Expects the TextAsset to exist. A missing asset makes the cast yield null and the next
        // line throws.
        TextAsset text = Resources.Load(file_path) as TextAsset;
        return text.text;
    }

    public Texture getRoomTexture(int room, bool isPublic) {
        if (isPublic) {
            // Loads from Resources on every call with the room's imagePath. Nothing is cached
            // here.
            return Resources.Load<Texture>(GameInfo.Rooms[room].imagePath);
        }
        else {
            return Resources.Load<Texture>(GameInfo.PrivateRooms[room].imagePath);
        }        
    }

    public Sprite getRoomSprite(int room, bool isPublic) {
        if (isPublic) {
            return Resources.Load<Sprite>(GameInfo.Rooms[room].imagePath);
        }
        else {
            return Resources.Load<Sprite>(GameInfo.PrivateRooms[room].imagePath);
        }
    }

    public Texture getColletionableTexture(int room, int item) {
        return Resources.Load<Texture>(GameInfo.Rooms[room].collection[item].path);
    }

    public Booster getBoosterByType(BoosterType type) {
        // Throws KeyNotFoundException for a type absent from the current GameInfo.
        return boostersByType[type];
    }

    public Texture getBotTexture(int bot) {
        return Resources.Load<Texture>(GameInfo.Bots[bot].texture);
    }

    public Texture2D getAvatarTexture(int avatar) {
        return avatarTextures[avatar];    
    }

    public Sprite getAvatarSprite(int avatar) {
        return avatarSprites[avatar];
    }

    public bool isPlayerRegistered(string playerId) {
        return playerNames.ContainsKey(playerId);
    }

    public void RegisterPlayer(string playerId, string playerName, int playerLevel, int avatar) {
        RegisterPlayer(playerId, playerName, playerLevel, Singleton<InfoController>.Instance.getAvatarTexture(avatar));
    }

    public void RegisterPlayer(string playerId, string playerName, int playerLevel, Texture texture) {
        // Indexer assignment, so registering an existing id overwrites all three entries rather
        // than throwing.
        playerNames[playerId] = playerName;
        playerTextures[playerId] = texture;
        playerLevels[playerId] = playerLevel;
    }

    public void ChangePlayerName(string playerId, string playerName) {
        playerNames[playerId] = playerName;
    }

    public void ChangePlayerLevel(string playerId, int playerLevel) {
        playerLevels[playerId] = playerLevel;
    }

    public void ChangePlayerAvatar(string playerId, int avatar, string fbPicture) {
        // Avatar 0 means "use the Facebook picture", but only when that URL is already cached.
        // Otherwise the bundled texture for the avatar number is used, and no download is started
        // here.
        if ((avatar == 0) && !String.IsNullOrEmpty(fbPicture) && playerTexturesByURL.ContainsKey(fbPicture)) {
            playerTextures[playerId] = playerTexturesByURL[fbPicture];
        } else {
            playerTextures[playerId] = Singleton<InfoController>.Instance.getAvatarTexture(avatar);
        }
    }

    public void RegisterPlayerResources(string playerId, string playerName, int playerLevel, string texture) {
        RegisterPlayer(playerId, playerName, playerLevel, Resources.Load<Texture2D>(texture));
    }

    public void SetPlayerTextureByURL(string url, RawImage image) {
        if (String.IsNullOrEmpty(url)) {
            return;
        }
        // A cache hit sets the image at once. A miss downloads, caches and then sets it.
        if (playerTexturesByURL.ContainsKey(url)) {
            image.texture = playerTexturesByURL[url];
        }
        else {
            StartCoroutine(LoadAndSetPlayerTexture(url, image));
        }
    }

    private IEnumerator LoadAndSetPlayerTexture(string url, RawImage image) {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        }
        else {
            Texture playerTexture = (www.downloadHandler as DownloadHandlerTexture).texture;
            if (playerTexture != null) {
                playerTexturesByURL[url] = playerTexture;
                // The image may be destroyed while the download runs, and Unity's null check
                // covers that. The texture is cached either way.
                if (image != null) {
                    image.texture = playerTexture;
                }
            }
        }       
        www.Dispose();
    }

    public void RegisterPlayerURL(string playerId, string playerName, int playerLevel, int avatar, string url) {
        // Non-zero avatars use bundled textures. Avatar 0 uses the picture URL, and on a cache
        // miss the player first gets the avatar-0 texture as a placeholder until LoadPlayerPicture
        // replaces it.
        if (avatar == 0) {
            if (playerTexturesByURL.ContainsKey(url)) {
                RegisterPlayer(playerId, playerName, playerLevel, playerTexturesByURL[url]);
            }
            else {
                RegisterPlayer(playerId, playerName, playerLevel, avatar);
                StartCoroutine(LoadPlayerPicture(playerId, playerName, playerLevel, url));
            }
        }
        else {
            RegisterPlayer(playerId, playerName, playerLevel, avatar);
        }
    }

    private IEnumerator LoadPlayerPicture(string playerId, string playerName, int playerLevel, string url) {
        loadingTextures[playerId] = true;
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        }
        else {
            Texture playerTexture = (www.downloadHandler as DownloadHandlerTexture).texture;
            if (playerTexture != null) {
                playerTexturesByURL[url] = playerTexture;
                // Re-registers with the same name and level, so a rename made during the download
                // is overwritten with the name given at the start.
                RegisterPlayer(playerId, playerName, playerLevel, playerTexture);
            }            
        }
        // Cleared on failure too, and the player then keeps the placeholder texture.
        loadingTextures[playerId] = false;
        www.Dispose();
    }

    public string GetPlayerName(string playerId) {
        if ((playerId != null) && playerNames.ContainsKey(playerId)) {
            return playerNames[playerId];
        }
        // Unknown ids fall back to the id itself as display name, and a null id returns null.
        return playerId;
    }

    public int GetPlayerLevel(string playerId) {
        if ((playerId != null) && playerLevels.ContainsKey(playerId)) {
            return playerLevels[playerId];
        }
        // -1 marks an unknown player, matching the level bots are registered with.
        return -1;
    }

    public Texture GetPlayerSprite(string playerId) {
        if ((playerId != null) && playerTextures.ContainsKey(playerId)) {
            return playerTextures[playerId];
        }
        return null;
    }

    public bool IsLoadingTexture(string playerId) {
        return loadingTextures.ContainsKey(playerId) && loadingTextures[playerId];
    }

    public void PutPlayerTexture(string playerId, RawImage image) {
        Texture playerTexture = GetPlayerSprite(playerId);
        // With no registered texture nothing changes, and the image keeps its current texture and
        // active state.
        if (playerTexture != null) {
            PutPlayerTexture(playerId, image, playerTexture);
        }
    }

    public void PutPlayerTexture(string playerId, RawImage image, Texture playerTexture) {
        image.texture = playerTexture;
        // Activates the image's GameObject so it shows once a texture is set.
        image.gameObject.SetActive(true);
    }

    public void UpdateInappDeal(string productId, string price) {
        // Takes the first product match, searching coin, ticket and time deals in that order, and
        // returns right after. Unknown ids change nothing.
        foreach (var item in EconomyInfo.coinDeals) {
            if (item.productid.Equals(productId)) {
                item.price = price;
                return;
            }
        }

        foreach (var item in EconomyInfo.ticketDeals) {
            if (item.productid.Equals(productId)) {
                item.price = price;
                return;
            }
        }
        foreach (var item in EconomyInfo.TimeDeals) {
            if (item.productid.Equals(productId)) {
                item.price = price;
                return;
            }
        }
    }

    /// <summary>
    /// Unlike UpdateInappDeal, this does not search time deals, so their one-time prices are never
    /// set here.
    /// </summary>
    public void UpdateOnetimeDeal(string productId, string price) {
        foreach (var item in EconomyInfo.coinDeals) {
            if (item.productid.Equals(productId)) {
                item.onetimeprice = price;
                return;
            }
        }

        foreach (var item in EconomyInfo.ticketDeals) {
            if (item.productid.Equals(productId)) {
                item.onetimeprice = price;
                return;
            }
        }
    }

    /// <summary>
    /// The oneTime flag only matters for ticket deals. Coin and time deals always use their
    /// facebook page. Returns an empty string when no deal matches.
    /// </summary>
    public string GetFacebookFromDealId(string productId, bool oneTime) {
        for (int i = 0; i < EconomyInfo.coinDeals.Length; i++) {
            if (EconomyInfo.coinDeals[i].productid.Equals(productId)) {
                return "https://www.prirerix.example/luabingo/opengraph/" + EconomyInfo.coinDeals[i].facebook;
            }
        }
        for (int i = 0; i < EconomyInfo.ticketDeals.Length; i++) {
            if (EconomyInfo.ticketDeals[i].productid.Equals(productId)) {
                if (!oneTime) {
                    return "https://www.prirerix.example/luabingo/opengraph/" + EconomyInfo.ticketDeals[i].facebook;
                } else {
                    return "https://www.prirerix.example/luabingo/opengraph/" + EconomyInfo.ticketDeals[i].onetimefacebook;
                }
            }
        }
        for (int i = 0; i < EconomyInfo.TimeDeals.Length; i++) {
            if (EconomyInfo.TimeDeals[i].productid.Equals(productId)) {
                return "https://www.prirerix.example/luabingo/opengraph/" + EconomyInfo.TimeDeals[i].facebook;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks the first group, in array order, whose locales contain the language code or equal "*"
    /// and whose countries contain the region code or equal "*". With no match, RoomGroup keeps its
    /// current value.
    /// </summary>
    public void SelectRoomGroupByLocaleAndCountry() {
        if (GameInfo.RoomGroups == null) {
            return;
        }
        string locale = "en";
        string country = "";
        // If reading the codes throws, locale stays "en" and country stays empty.
        try {
            locale = LocalizationManager.CurrentLanguageCode;
            country = LocalizationManager.CurrentRegionCode;
        } catch(Exception e) {
            Debug.Log("[Loading 2] Error: " + e.Message);
        }
        Debug.Log("[Room Groups] locale:" + locale + " country:" + country);
        for (int i = 0; i < GameInfo.RoomGroups.Length; i++) {
            RoomGroup item = GameInfo.RoomGroups[i];
            if (item.locales.Contains(locale) || item.locales.Equals("*")) {
                if (item.countries.Contains(country) || item.countries.Equals("*")) {
                    RoomGroup = i;
                    Debug.Log("[Room Group] Selected Room Group: "+RoomGroup);
                    return;
                }
            }
        }
    }

    public RoomGroup GetRoomGroup() {
        // Assumes RoomGroups is present and RoomGroup is a valid index into it.
        return GameInfo.RoomGroups[RoomGroup];
    }

    public int GetRoomGroupNum() {
        return RoomGroup;
    }

    public void SetRoomGroup(int group) {
        RoomGroup = group;
    }

    public RoomGroup[] GetRoomGroups() {
        return GameInfo.RoomGroups;
    }

    public string GetLocalizedRoomName(string roomId) {
        string translated = roomId;
        // Public rooms need an exact name match and map to "roomname." plus index, so Rooms[3]
        // gives "roomname.3". Private rooms match by name prefix and map to "roomname.private."
        // plus index. Any other id comes back unchanged.
        for (int i = 0; i < Singleton<InfoController>.Instance.GameInfo.Rooms.Length; i++) {
            if (Singleton<InfoController>.Instance.GameInfo.Rooms[i].roomName.Equals(roomId)) {
                return LocalizationManager.GetTermTranslation("roomname." + i);
            }
        }
        if (Singleton<InfoController>.Instance.GameInfo.PrivateRooms != null) {
            for (int i = 0; i < Singleton<InfoController>.Instance.GameInfo.PrivateRooms.Length; i++) {
                if (roomId.StartsWith(Singleton<InfoController>.Instance.GameInfo.PrivateRooms[i].roomName)) {
                    return LocalizationManager.GetTermTranslation("roomname.private." + i);
                }
            }
        }
        return translated;
    }

    public int GetLevelReward(int level) {
        // Levels past the end of the table reuse the last level's reward.
        if (level < Singleton<InfoController>.Instance.GameInfo.Levels.Length) {
            return GameInfo.Levels[level].ticketsReward;
        }
        return GameInfo.Levels[GameInfo.Levels.Length - 1].ticketsReward;
    }

    public string GetLevelImageWeb(int level) {
        // Same clamping as GetLevelReward: levels past the table use the last level's image.
        if (level < Singleton<InfoController>.Instance.GameInfo.Levels.Length) {
            return GameInfo.Levels[level].imageWeb;
        }
        return GameInfo.Levels[GameInfo.Levels.Length - 1].imageWeb;
    }

    public int GetLeaderboardReward(int position) {
        if ((EconomyInfo.LeaderboardRewards == null) || (EconomyInfo.LeaderboardRewards.Length == 0)) {
            return 0;
        }
        // The last entry's position is the lowest rank that still earns tickets. Positions below 1
        // or beyond it return 0.
        int last = EconomyInfo.LeaderboardRewards[EconomyInfo.LeaderboardRewards.Length - 1].position;
        if ((position < 1) || (position > last)) {
            return 0;
        }
        int result = EconomyInfo.LeaderboardRewards[0].tickets;
        // Relies on entries sorted by ascending position, each covering ranks down to the next
        // entry. With entries 1:100, 2:50, 10:10 and position 5, result goes 100, then 50, then
        // stops at 10, returning 50.
        foreach (var item in EconomyInfo.LeaderboardRewards) {
            if (item.position > position) {
                break;
            }
            result = item.tickets;
        }
        return result;
    }

    public RoomProperties GetRoomProperties(int nroom, bool isPublic) {
        if (isPublic) {
            return GameInfo.Rooms[nroom];
        } else {
            // Public rooms index Rooms, and private ones index PrivateRooms.
            return GameInfo.PrivateRooms[nroom];
        }
    }

}
