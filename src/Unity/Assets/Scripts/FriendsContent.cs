/*
 * Builds the scrolling friends list. A frame where the static refreshList flag is set starts the
 * load: first the PlayFab friend list from BackendController, then online and offline status from
 * MultiplayerController, then a rebuild of every row. Rows are prefab instances stacked downward
 * from a fixed offset, keyed by player or bot id in rows. The content height is set to fit friends
 * plus bots unlocked at the player's level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyExtensions;
using PlayFab;
using PlayFab.ClientModels;
using System;

using Random = UnityEngine.Random;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;

public class FriendsContent : MonoBehaviour
{
    public GameObject friendsPrefab;
    public GameObject loadingGameObject;
    FriendDeleteDialogGUI m_FriendDeleteDialogGUI;

    /// <summary>
    /// Layout: the first row's y offset, the height per row (swift) and the content width.
    /// </summary>
    private float firstpos = -20.0f;
    private float swift = 60.0f;
    private float width = 500.0f;

    /// <summary>
    /// Friend and bot ids share this dictionary, so ids must be unique across both.
    /// </summary>
    private Dictionary<string, FriendItemGUI> rows = new Dictionary<string, FriendItemGUI>();
    private Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Any code can set this flag. The next Update clears it and reloads, so several requests in
    /// one frame cause a single reload.
    /// </summary>
    public static bool refreshList = false;
    // Start is called before the first frame update
    void Start()
    {
        if (friendsPrefab == null)
        {
            Debug.LogWarning("Friends prefab not set");
        }
        EconomicGUI economicGUI = FindObjectOfType<EconomicGUI>();
        if (economicGUI == null)
        {
            Debug.LogWarning("NO Economic GUI found");
            return;
        }

        // The delete dialog is taken from EconomicGUI and passed to every friend row.
        m_FriendDeleteDialogGUI = economicGUI.m_FriendsGUI.friendDeleteDialogGUI;

    }
    void Update()
    {
        if (refreshList)
        {
            refreshList = false;
            LoadFriendsList();
        }
    }

    private void Clear()
    {
        foreach (string key in rows.Keys)
        {
            Destroy(rows[key].gameObject);
        }
        rows.Clear();
        // This runs after rows.Clear(), so rows.Count is 0 and the height is 60*2-20 = 100.
        GetComponent<RectTransform>().SetSize(new Vector2(width, swift * (rows.Count() + 2) + firstpos));
    }
    public void LoadFriendsList()
    {
        BackendController.GetFriendsList(GetFriendsListCallback);
    }
    private void GetFriendsListCallback(List<FriendInfo> friends)
    {
        // The cache is rebuilt keyed by PlayFab id. A duplicate id would make Add throw.
        this.friends.Clear();
        foreach (FriendInfo friend in friends)
        {
            this.friends.Add(friend.FriendPlayFabId,friend);
        }
        // Online status is requested only after the friend list is cached, because
        // BuildFriendsList matches status entries against it.
        Singleton<MultiplayerController>.Instance.FindFriends(BackendController.GetFriendIds(), FindFriendsCallback);
    }

    private void FindFriendsCallback()
    {
        BuildFriendsList();
    }

    private void BuildFriendsList()
    {
        loadingGameObject.SetActive(false);
        Clear();
        
        int numFriends = friends.Values.Count;
        // Only bots at or below the player's level are counted here and added at the end.
        int playerLevel = Singleton<PlayerController>.Instance.GetLevel();
        for (int i = 0; i < Singleton<InfoController>.Instance.GameInfo.Bots.Length; i++)
        {
            if (Singleton<InfoController>.Instance.GameInfo.Bots[i].level <= playerLevel)
            {
                numFriends++;
            } 
        }
        // Height is one row per friend or unlocked bot plus one spare row. For example, 3 friends
        // and 2 unlocked bots give 60*6 = 360.
        GetComponent<RectTransform>().SetSize(new Vector2(width, swift * (numFriends + 1)));
        
        //friends online and offline
        bool setlocation = true;
        // Online friends come first, then offline ones; both get location text. Status entries for
        // ids not in the PlayFab list are skipped.
        foreach (MultiplayerController.FriendInfo item in Singleton<MultiplayerController>.Instance.friendsOnline)
        {
            if (!friends.ContainsKey(item.UserId))
            {
                continue;
            }
            AddFriendItem(friends[item.UserId], setlocation, true, item.IsInRoom, item.Room);            
        }
        foreach (MultiplayerController.FriendInfo item in Singleton<MultiplayerController>.Instance.friendsOffline)
        {
            if (!friends.ContainsKey(item.UserId))
            {
                continue;
            }
            
            AddFriendItem(friends[item.UserId], setlocation, false, item.IsInRoom, item.Room);            
        }
        // Friends without any status entry are added last among friends, with no location set.
        foreach (FriendInfo item in friends.Values)
        {
            if (rows.ContainsKey(item.FriendPlayFabId))
                continue;
            AddFriendItem(item, false, false, false,"");            
        }
        for (int i = 0; i < Singleton<InfoController>.Instance.GameInfo.Bots.Length; i++)
        {
            if (Singleton<InfoController>.Instance.GameInfo.Bots[i].level <= playerLevel)
            {
                AddCatItem(
                    Singleton<InfoController>.Instance.GameInfo.Bots[i].botId, 
                    Singleton<InfoController>.Instance.GameInfo.Bots[i].botName, 
                    Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<InfoController>.Instance.GameInfo.Bots[i].botId));
            }
        }
    }
    private void AddFriendItem(FriendInfo friend, bool SetLocation, bool IsOnline, bool IsInRoom, string roomName)
    {
        string friendName = friend.TitleDisplayName;
        // The title display name is preferred; the Facebook full name is the fallback. If both are
        // missing, the name stays empty and the row shows "*".
        if (string.IsNullOrEmpty(friendName) && friend.FacebookInfo != null && !string.IsNullOrEmpty(friend.FacebookInfo.FullName))
        {
            friendName = friend.FacebookInfo.FullName;
        }
        string AvatarUrl = null;
        if (friend.Profile != null)
        {
            AvatarUrl = friend.Profile.AvatarUrl;
        }
        AddFriendItem(friend.FriendPlayFabId, AvatarUrl, friendName, SetLocation, IsOnline, IsInRoom, roomName);
    }
    
    private void AddFriendItem(string playerId, string avatarUrl, string friendName, bool SetLocation, bool IsOnline, bool IsInRoom, string roomName)
    {
        GameObject row = Instantiate(friendsPrefab);
        row.transform.SetParent(gameObject.transform, true);
        // Each row sits one step below the last: the first at y = -20, the second at -80, and so
        // on.
        row.GetComponent<RectTransform>().SetPositionOfPivot(new Vector2(0, -rows.Count() * swift + firstpos));
        row.GetComponent<RectTransform>().SetDefaultScale();
        FriendItemGUI friendRow = row.GetComponent<FriendItemGUI>();
        friendRow.Init(playerId, avatarUrl, friendName, m_FriendDeleteDialogGUI);
        if(SetLocation)
            friendRow.SetLocation(IsOnline, IsInRoom, Singleton<InfoController>.Instance.GetLocalizedRoomName(roomName));
        // Adding the same player id twice would throw here.
        rows.Add(playerId, friendRow);
    }
    private void AddCatItem(string catId, string catName, Texture cattexture)
    {
        GameObject row = Instantiate(friendsPrefab);
        row.transform.SetParent(gameObject.transform, true);
        row.GetComponent<RectTransform>().SetPositionOfPivot(new Vector2(0, -rows.Count() * swift + firstpos));
        row.GetComponent<RectTransform>().SetDefaultScale();
        FriendItemGUI friendRow = row.GetComponent<FriendItemGUI>();
        friendRow.InitBot(catName, cattexture);
        rows.Add(catId, friendRow);
    }
}
