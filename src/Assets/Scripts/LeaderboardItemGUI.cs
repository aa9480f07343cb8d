/*
 * Fills one leaderboard row with rank, name, coins and tickets as already-formatted strings. It
 * also asks InfoController to load the avatar from its URL into the row's image.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;



public class LeaderboardItemGUI : MonoBehaviour
{

    public Text positionText;
    public Text playerNameText;
    public Text coinsText;
    public Text ticketsText;
    public RawImage playerAvatar;
    public GameObject ticketsGameObject;

    public void Init(string position, string playerName, string coins, string tickets, string AvatarUrl)
    {        
        positionText.text = position;
        playerNameText.text = playerName;
        coinsText.text = coins;
        ticketsText.text = tickets;

        if (string.IsNullOrEmpty(AvatarUrl)) {
            // An empty or null avatar URL is only logged. It is still passed on to the texture
            // loader.
            Debug.LogWarning(position+" "+playerName+" "+AvatarUrl);
        }
        Singleton<InfoController>.Instance.SetPlayerTextureByURL(AvatarUrl, playerAvatar);

        // The tickets part is hidden when no tickets text is given.
        ticketsGameObject.SetActive(!string.IsNullOrEmpty(tickets));
    }
}
