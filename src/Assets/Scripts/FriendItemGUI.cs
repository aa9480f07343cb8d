/*
 * Shows one row of the friends list: a real friend or a bot. Init or InitBot sets up the row and,
 * for a bot, sets IsBot. SetLocation then shows online or offline status and the room; for a bot
 * it only ever shows its fixed label. The toggle and delete handlers pass the stored player id to
 * PlayerController and to the shared delete dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;



public class FriendItemGUI : MonoBehaviour
{

    public RawImage friendRawImage;
    public Text playerNameText;
    public Button deleteButton;
    public GameObject offlineText;
    public Text roomText;
    public Text botLocationText;

    public Toggle notificationsToggle;

    FriendDeleteDialogGUI m_FriendDeleteDialogGUI;
    /// <summary>
    /// Kept so OnDelete and the notification toggle can act on this friend.
    /// </summary>
    string PlayerId;
    /// <summary>
    /// The cleaned display name, which the delete dialog also shows.
    /// </summary>
    string PlayerName;

    bool IsBot = false;

    private static Dictionary<string, Texture> friendTextures = new Dictionary<string, Texture>();

    
    FriendItemGUI prev;
    FriendItemGUI next;
    Selectable closeButton;
    Selectable left;


    public void Init(string playerId, string avatarUrl, string playerName, FriendDeleteDialogGUI _FriendDeleteDialogGUI)
    {        
        PlayerId=playerId;
        PlayerName=playerName;
        if (!string.IsNullOrEmpty(playerName))
        {
            // Drops everything from the last "||" onward, so "Ana||123" shows as "Ana". A name
            // that starts with "||" has its index at 0 and is kept whole.
            if (playerName.LastIndexOf("||") > 0)//new user
            {
                PlayerName = playerName.Substring(0, playerName.LastIndexOf("||"));                
            }

        }
        else
        {
            // A null or empty name shows as "*".
            PlayerName = "*";
        }
        playerNameText.text = PlayerName;
        
        m_FriendDeleteDialogGUI = _FriendDeleteDialogGUI;

        if (!string.IsNullOrEmpty(avatarUrl))
        {
            Singleton<InfoController>.Instance.SetPlayerTextureByURL(avatarUrl, friendRawImage);
        }
        offlineText.SetActive(false);
        roomText.gameObject.SetActive(false);   
        // On TV, the delete button and the notification toggle are hidden.
        if (UtilsBingo.IsTV())
        {
            notificationsToggle.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
        }
        // The toggle shows the saved following state before it is hidden.
        notificationsToggle.isOn = Singleton<PlayerController>.Instance.IsFriendFollowing(playerId);
        notificationsToggle.gameObject.SetActive(false);
    }
    public void InitBot(string botName, Texture catTexture)
    {
        // This flag makes later SetLocation calls keep the bot label instead of the friend status.
        IsBot = true;
        playerNameText.text = botName;
        friendRawImage.texture = catTexture;
        deleteButton.gameObject.SetActive(false);
        roomText.gameObject.SetActive(false);
        botLocationText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.onffline");
        botLocationText.gameObject.SetActive(true);
        notificationsToggle.gameObject.SetActive(false);
    }
    public void OnDelete()
    {
        m_FriendDeleteDialogGUI.Show(PlayerId, PlayerName, friendRawImage.texture);
        SoundController.Instance.Play_SoundClick();
    }
    public void SetLocation(bool isOnline, bool isInRoom, string room)
    {
        if (IsBot)
        {
            botLocationText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.onffline");
            botLocationText.gameObject.SetActive(true);
            return;
        }
        // When offline, the room text is hidden and the offline marker is shown. When online, the
        // room or lobby text is shown instead.
        offlineText.SetActive(!isOnline);
        roomText.gameObject.SetActive(isOnline);
        if (isInRoom)
        {
            roomText.text = room;
        }
        else
        {
            // A friend who is online but not in a room shows the localized lobby term.
            roomText.text = I2.Loc.LocalizationManager.GetTermTranslation("lobby");
        }
    }
    public void OnNotificationValueChange() 
    {
        // The toggle state decides between follow and unfollow for the stored id.
        if (notificationsToggle.isOn)
        {
            Singleton<PlayerController>.Instance.FollowFriend(PlayerId);
        }
        else
        {
            Singleton<PlayerController>.Instance.UnfollowFriend(PlayerId);
        }
    }

}
