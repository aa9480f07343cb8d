/*
 * Fills a leaderboard panel with one prefab row per PlayFab entry. LoadLeaderboard uses the
 * isFriends and isRoom flags to choose global, friends or room data, and passes BuildLeaderboard
 * as the callback. BuildLeaderboard clears old rows, resizes the content rect, shows the first
 * entry as the "king" with its avatar, and adds rows stacked downward. Ticket rewards appear only
 * on the global board, and display names are cut at their last "||".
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

public class LeaderboardContent : MonoBehaviour
{
    public GameObject leaderboardPrefab;
    public GameObject loadingGameObject;
    /// <summary>
    /// With both flags false the panel shows the global coins board; each flag is checked on its
    /// own in LoadLeaderboard.
    /// </summary>
    public bool isFriends;
    public bool isRoom;

    private float firstpos = -40.0f;
    private float swift = 65.0f;
    private float width = 450.0f;

    private List<GameObject> rows = new List<GameObject>();
    public Text kingText;
    public RawImage kingAvatar;

    // Start is called before the first frame update
    void Start()
    {
        if (leaderboardPrefab == null)
        {
            Debug.Log("Leaderboard prefab not set");
        }
    }
    private void Clear()
    {
        for (int i = 0; i < rows.Count(); i++)
        {
            Destroy(rows[i]);
        }
        rows.Clear();
        // With no rows, the content is sized for two rows of height, 450 x 130.
        GetComponent<RectTransform>().SetSize(new Vector2(width, swift * (rows.Count() + 2)));
        this.kingText.text = "";
    }
    public void LoadLeaderboard(int room)
    {
        // The spinner shows only when the panel is empty, so a filled global or friends board
        // keeps its old rows until new data arrives.
        if (rows.Count == 0)
        {
            loadingGameObject.SetActive(true);
        }
        if (!isFriends && !isRoom)
        {
            BackendController.GetLeaderboardCoins(BuildLeaderboard);
        }
        if (isFriends)
        {
            BackendController.GetFriendLeaderboardCoins(BuildLeaderboard);
        }
        if (isRoom)
        {
            // A room board is cleared right away, so rows from an earlier room are never shown
            // while the new one loads.
            Clear();
            loadingGameObject.SetActive(true);
            BackendController.GetLeaderboardRoom(room, BuildLeaderboard);
        }
    }
    private void BuildLeaderboard(List<PlayerLeaderboardEntry> players)
    {
        loadingGameObject.SetActive(false);
        Clear();
        // One spare row of height; 10 players give 450 x 715.
        GetComponent<RectTransform>().SetSize(new Vector2(width, swift * (players.Count() + 1)));

        int i = 0;
        foreach (PlayerLeaderboardEntry player in players)
        {
            // The king is the first entry in the returned list order, not the entry with the
            // lowest Position.
            if (i == 0) {
                this.kingText.text = GetPlayerName(player.DisplayName);
                Singleton<InfoController>.Instance.SetPlayerTextureByURL(player.Profile.AvatarUrl, this.kingAvatar);
            }
            i++;
            Debug.Log("Player: " + player.DisplayName + " " + player.PlayFabId + " " + player.Profile.AvatarUrl);
            string ticketRewards = "";
            if (!isFriends && !isRoom)
            {
                // Position starts at zero, so adding one gives the displayed rank, which is also
                // used to look up the reward.
                ticketRewards = "+" + Singleton<InfoController>.Instance.GetLeaderboardReward(player.Position + 1);
            }            
            AddLeaderBoardItem("#" + (player.Position + 1), GetPlayerName(player.DisplayName), player.StatValue.ToString(),ticketRewards, player.Profile.AvatarUrl);
        }
    }
    private void AddLeaderBoardItem(string position, string playerName, string coins, string tickets, string AvatarUrl)
    {

        GameObject row = Instantiate(leaderboardPrefab);
        row.transform.SetParent(gameObject.transform, true);
        // The first row's pivot is at y = -40, the second at -105, then each row is 65 lower.
        row.GetComponent<RectTransform>().SetPositionOfPivot(new Vector2(0, -rows.Count() * swift + firstpos));
        row.GetComponent<RectTransform>().SetDefaultScale();
        row.GetComponent<LeaderboardItemGUI>().Init(position, playerName, coins, tickets, AvatarUrl);

        rows.Add(row);
    }
    private string GetPlayerName(string playerName)
    {
        if (!string.IsNullOrEmpty(playerName))
        {
            // The check requires a "||" after the first character: "Bob||x" gives "Bob", "||x"
            // stays whole, and "a||b||c" gives "a||b".
            if (playerName.LastIndexOf("||") > 0)//new user
            {
                return playerName.Substring(0, playerName.LastIndexOf("||"));
            }
            else
            {
                return playerName;
            }           
            
        }
        else
        {           
            // A null or empty name is shown as an empty string.
            return "";
        }        
    }
}
