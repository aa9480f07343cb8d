/*
 * Builds and shows a scrollable list of the players in the current room, with each player's win
 * counts, and handles the too-many-chats alert and a report-player confirmation dialog.
 * OpenPlayers rebuilds the list from RoomController each time before showing the panel, so entries
 * always match the room at the moment of opening. The report flow runs in two steps: ReportPlayer
 * stores the chosen id and fills the dialog, then ReportPlayerYes passes that stored id to
 * GameGUI.
 */
using UnityEngine;
using MyExtensions;

using System.Collections.Generic;

public class PlayersGUI : MonoBehaviour {

    public SocialChatGUI m_SocialChatGUI;
    public GameGUI m_GameGUI;

    public GameObject m_PlayerItemPrefab;

    public GameObject m_PlayersScroll;
    public GameObject m_PlayersContent;

    public GameObject m_PlayersOfflineTitle;

    public GameObject m_TooMuchChatsAlert;

    public GameObject m_PrivateChatRequestsContainer;
    public GameObject m_PrivateChatRequestPrefab;
    public GameObject m_PlayerNotificationsPrefab;

    public GameObject m_ReportPlayer;
    public UnityEngine.UI.Text m_ReportPlayerName;
    public UnityEngine.UI.RawImage m_ReportPlayerImage;

    public GameObject m_DefaultSelectedOnOpen;
    public GameObject m_DefaultSelectedOnClose;

    /// <summary>
    /// Maps player id to its list item so DeleteAllPlayers can destroy every item before the list
    /// is rebuilt.
    /// </summary>
    private Dictionary<string, GameObject> playerItems=new Dictionary< string, GameObject>() ;

    /// <summary>
    /// Layout constants for the list: firstpos is the y of the first item, swift is the row height,
    /// and width is the content width.
    /// </summary>
    private float firstpos = -20f;
    private float swift = 40f;
    private float width = 370f;

    /// <summary>
    /// Holds the id chosen in ReportPlayer until the dialog is answered.
    /// </summary>
    private string playerId2Report="";

    private void Start()
    {
        // The offline title is hidden only when the room and player are online, the game is public
        // and the player is not in the tutorial; in every other case it is shown.
        if (Singleton<RoomController>.Instance.GetRoomProperties().online && PlayerController.online && 
            Singleton<RoomController>.Instance.PublicGame && !Singleton<PlayerController>.Instance.Player.tutorial)
        {
            
            m_PlayersOfflineTitle.SetActive(false);
        }
        else
        {
            m_PlayersOfflineTitle.SetActive(true);
        }

        // On TV the title is shown whatever the checks above decided.
        if (UtilsBingo.IsTV())
        {
            m_PlayersOfflineTitle.SetActive(true);
        }
    }

    public void OpenPlayers()
    {
        PutPlayers2Slider();

        gameObject.SetActive(true);

        // Moves UI focus into the panel so that navigation starts on a known control.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnOpen);
    }

    public void ClosePlayers()
    {
        gameObject.SetActive(false);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_DefaultSelectedOnClose);
    }


    public void OnTooMuchChatsAlert()
    {

       
        m_TooMuchChatsAlert.SetActive(true);
       
    }

    public void OnTooMuchChatsAlertOk()
    {
        m_TooMuchChatsAlert.SetActive(false);
    }



    public void AskForPlayerNotifications(string friendId)
    {

    }

    public void OnAcceptPlayerNotification(string friendId)
    {
       
    }

    public void OnRejectPlayerNotification(string friendId)
    {
        
    }

















    public void PutPlayers2Slider()
    {
        // Clears the old items first, since NewPlayers2Slider places each new item from the
        // current dictionary count.
        DeleteAllPlayers();

        IList<PlayerInRoom> playersInRoom = Singleton<RoomController>.Instance.GetPlayersInRoom();

        // Content height leaves one extra row: for 3 players it is 40 * (3 + 1) = 160.
        m_PlayersContent.GetComponent<RectTransform>().SetSize(new UnityEngine.Vector2(width, swift * (playersInRoom.Count+1)));

        foreach (PlayerInRoom playerInRoom in playersInRoom)
        {
            NewPlayers2Slider(playerInRoom.playerId,playerInRoom.bingos, playerInRoom.doubles, playerInRoom.lines);
        }
    }

    private void NewPlayers2Slider(string playerId, int bingos, int doubles, int lines)
    {
        // Parented after Init with worldPositionStays true, then repositioned and rescaled below
        // so that its final layout does not depend on where it spawned.
        var playerItem = Instantiate(m_PlayerItemPrefab, m_PlayersContent.transform.position, UnityEngine.Quaternion.identity);
        playerItem.GetComponent<PlayerItemGUI>().Init(playerId, SocialChatGUI.GetPlayerColor(playerId), this);
        playerItem.GetComponent<PlayerItemGUI>().SetWins(bingos, doubles, lines);

        playerItem.transform.SetParent(m_PlayersContent.transform, true);
        // The row index is the item count before this item is added: the first three players land
        // at y = -20, -60 and -100.
        playerItem.GetComponent<RectTransform>().SetPositionOfPivot(new UnityEngine.Vector2(0, -playerItems.Count * swift + firstpos));
        playerItem.GetComponent<RectTransform>().SetDefaultScale();


        playerItems[playerId] = playerItem;
    }

    private void DeleteAllPlayers()
    {
        // Iterates over a copy of the keys, because removing from the dictionary while enumerating
        // it directly would throw.
        foreach (string playerId in new List<string>(playerItems.Keys))
        {
            var playerItem = playerItems[playerId];
            playerItems.Remove(playerId);
            Destroy(playerItem);
        }
    }


    public void ReportPlayer(string playerid)
    {
        playerId2Report = playerid;
        
        
        m_ReportPlayerName.text = Singleton<InfoController>.Instance.GetPlayerName(playerid) ;
        m_ReportPlayerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(playerid) ;

        m_ReportPlayer.SetActive(true);
    }

    public void ReportPlayerYes()
    {
        Debug.Log("ReportPlayerYes");

        m_ReportPlayer.SetActive(false);

        SoundController.Instance.Play_SoundClick();

        // Uses the id stored by ReportPlayer, so this must follow a ReportPlayer call.
        m_GameGUI.OpenReportPlayer(playerId2Report);
    }

    public void ReportPlayerNo()
    {
        m_ReportPlayer.SetActive(false);
        SoundController.Instance.Play_SoundClick();
    }

}
