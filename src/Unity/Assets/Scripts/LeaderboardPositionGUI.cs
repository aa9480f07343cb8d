/*
 * Shows the local player's own leaderboard entry: global, friends or a given room, chosen by the
 * isFriends and isRoom flags. LoadLeaderboardPosition hides the values, shows loading and asks
 * BackendController. BuildLeaderboardPosition then fills in rank and coins, and adds a ticket
 * reward only for the global board.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using PlayFab.ClientModels;

public class LeaderboardPositionGUI : MonoBehaviour
{

    public Text positionText;
    public Text coinsText;
    public Text ticketsText;

    public GameObject positionGameObject;
    public GameObject coinsGameObject;
    public GameObject bonusGameObject;
    public GameObject loadingGameObject;

    public bool isFriends;
    public bool isRoom;

    public void LoadLeaderboardPosition(int room)
    {
        loadingGameObject.SetActive(true);

        positionGameObject.SetActive(false);
        coinsGameObject.SetActive(false);
        bonusGameObject.SetActive(false);
        // With neither flag set, the global board is used. The room argument matters only when
        // isRoom is set.
        if (!isRoom && !isFriends) {
            BackendController.GetLeaderboardPosition(BuildLeaderboardPosition);
        }
        if (isFriends)
        {
            BackendController.GetFriendLeaderboardPosition(BuildLeaderboardPosition);
        }
        if (isRoom)
        {
            BackendController.GetRoomLeaderboardPosition(room, BuildLeaderboardPosition);
        }
        
    }

    private void BuildLeaderboardPosition(PlayerLeaderboardEntry player)
    {
        loadingGameObject.SetActive(false);
        // The position is zero-based, so 0 shows as "#1".
        positionText.text = "#" + (player.Position + 1);
        coinsText.text = player.StatValue.ToString();
        if (!isRoom && !isFriends)
        {
            // The reward is looked up by the one-based rank.
            ticketsText.text = "+" + Singleton<InfoController>.Instance.GetLeaderboardReward(player.Position + 1);
        }
        
        positionGameObject.SetActive(true);
        coinsGameObject.SetActive(true);
        // The bonus area is visible only for the global leaderboard.
        bonusGameObject.SetActive(!isRoom && !isFriends);
    }
}
