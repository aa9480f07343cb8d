/*
 * Runs an admin flow that picks a bingo room group and a room, logs in to the backend and joins
 * that room. Awake reads optional -bingoGroup and -bingoRoom values from the command line. Start
 * hides every panel and requests game info, and Update then polls the static gameInfoLoaded and
 * economyInfoLoaded flags until both are true. A preset group or room skips its selector panel;
 * otherwise the admin picks one with the buttons. Selecting an online room marks the player as
 * admin and logs in, and a successful login joins the room and shows the room panel with the
 * jackpot button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdminGUI : MonoBehaviour
{
    public GameObject  m_GroupPanel;
    public Button[]    m_GroupButtons;
    public Text[]      m_GroupNames;
    public GameObject  m_SelectRoomPanel;
    public Button[]    m_RoomButtons;
    public Text[]      m_RoomNames;
    public GameObject  m_RoomPanel;
    public Text        m_RoomName;
    public Button      m_AddJackpotButton;

    /// <summary>
    /// Index into GameInfo.Rooms chosen in SelectRoom; stays -1 until then, and OnLogin and
    /// OpenRoomPanel read it after login.
    /// </summary>
    private int        selectedRoom = -1;

    /// <summary>
    /// -1 means the option was not given; a value of 0 or more makes the flow skip the matching
    /// selector panel.
    /// </summary>
    private int        bingoGroup = -1;
    private int        bingoRoom = -1;



    /// <summary>
    /// Set by OnLoadRooms and cleared by Update once both load flags are true, so the selection
    /// flow starts once per load request.
    /// </summary>
    private bool       wait2loadXML = false;
    /// <summary>
    /// Read by Update; nothing in this class sets them to true.
    /// </summary>
    public static bool gameInfoLoaded = false;
    public static bool economyInfoLoaded = false;

    void Awake()
    {
        // At 5 frames per second, Update polls the load flags about five times a second.
        Application.targetFrameRate = 5;
        string[] args = System.Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            // The value must follow the flag, so a flag given as the last argument is ignored; if
            // parsing fails, TryParse writes 0, so "-bingoGroup abc" selects group 0.
            if (args[i] == "-bingoGroup" && i + 1 < args.Length)
            {
                int.TryParse(args[i + 1], out bingoGroup);
            }
            if (args[i] == "-bingoRoom" && i + 1 < args.Length)
            {
                int.TryParse(args[i + 1], out bingoRoom);
            }
        }

        // Awake runs before Start, so this happens before any login in SelectRoom.
        BackendController.Init();
    }

    // Use this for initialization
    void Start()
    {
        PlayerController.online = true;

        // Everything starts hidden; the selectors or the room panel are shown only after loading
        // finishes.
        m_GroupPanel.SetActive(false);
        m_SelectRoomPanel.SetActive(false);
        m_RoomPanel.SetActive(false);
        m_AddJackpotButton.gameObject.SetActive(false);

        OnLoadRooms();
    }

    void Update()
    {
        if (wait2loadXML)
        {
            if (wait2loadXML && gameInfoLoaded && economyInfoLoaded)
            {
                wait2loadXML = false;
                if (bingoGroup < 0)
                {
                    ShowGroupSelector();
                }
                else
                {
                    SelectGroup(bingoGroup);
                }
            }
        }
    }

    public void OnLoadRooms()
    {
        Debug.Log("[Admin 1] Load Game Info");
        // The return value is only logged; completion is detected through the static flags, not
        // through this call.
        Debug.Log("Load Game Info v" + InfoController.Instance.LoadFromWeb());
        wait2loadXML = true;
    }

    private void ShowGroupSelector()
    {
        Debug.Log("[Admin 2] Show group selector");
        for (int i = 0; i < m_GroupButtons.Length; i++)
        {
            // Extra buttons are hidden and extra groups get no button: with 5 buttons and 3
            // groups, buttons 3 and 4 are hidden.
            if (i < InfoController.Instance.GameInfo.RoomGroups.Length)
            {
                m_GroupNames[i].text = InfoController.Instance.GameInfo.RoomGroups[i].locales;
            }
            else
            {
                m_GroupButtons[i].gameObject.SetActive(false);
            }
        }
        m_GroupPanel.SetActive(true);
    }

    public void SelectGroup(int group)
    {
        Debug.Log("[Admin 3] Select group " + group.ToString());
        m_GroupPanel.SetActive(false);
        // The group is set before the room list is read in ShowRoomSelector or SelectRoom.
        InfoController.Instance.SetRoomGroup(group);
        if (bingoRoom < 0)
        {
            ShowRoomSelector();
        }
        else
        {
            SelectRoom(bingoRoom);
        }
    }

    private void ShowRoomSelector()
    {
        Debug.Log("[Admin 4] Show room selector");
        for (int i = 0; i < m_RoomButtons.Length; i++)
        {
            if (i < InfoController.Instance.GameInfo.Rooms.Length)
            {
                if (InfoController.Instance.GameInfo.Rooms[i].online)
                {
                    m_RoomNames[i].text = InfoController.Instance.GameInfo.Rooms[i].roomName + "-" + InfoController.Instance.GameInfo.Rooms[i].type.ToString() + "-online";
                }
                else
                {
                    m_RoomNames[i].text = InfoController.Instance.GameInfo.Rooms[i].roomName + "-" + InfoController.Instance.GameInfo.Rooms[i].type.ToString() + "-offline";
                    // Offline rooms stay listed but cannot be clicked.
                    m_RoomButtons[i].interactable = false;
                }
            }
            else
            {
                m_RoomButtons[i].gameObject.SetActive(false);
            }
        }
        m_SelectRoomPanel.SetActive(true);
    }
    
    public void SelectRoom(int room)
    {
        Debug.Log("[Admin 5] Select room " + room.ToString());
        m_SelectRoomPanel.SetActive(false);
        selectedRoom = room;
        // An offline room can only be reached through -bingoRoom, because the selector disables
        // offline buttons; in that case the app quits.
        if (!InfoController.Instance.GameInfo.Rooms[room].online)
        {
            Application.Quit();
        }
        else
        {
            PlayerController.Instance.SetAdmin();
            PlayerController.Instance.SetSelectedRoom(room);
            // Calls back OnLogin on success or OnLoginError with an error code.
            BackendController.LoginWithCustomID(OnLogin, OnLoginError);
        }
    }

    public void  OnLogin()
    {
        Debug.Log("[Admin 6] Logedin ");

        RoomController.Instance.JoinRoom(InfoController.Instance.GetRoomProperties(selectedRoom, true));
        OpenRoomPanel();
    }

    public void OnLoginError(int error)
    {
        // Nothing else happens after a failed login; every panel stays hidden.
        Debug.Log("[Admin 6] Error Login " + error.ToString());
    }

    private void OpenRoomPanel()
    {
        m_RoomPanel.SetActive(true);
        m_RoomName.text = InfoController.Instance.GameInfo.Rooms[selectedRoom].roomName + "-" + InfoController.Instance.GameInfo.Rooms[selectedRoom].type.ToString();
        m_AddJackpotButton.gameObject.SetActive(true);
    }

    public void OnLeaveRoom()
    {
        // Goes back to the room selector without reloading info; the group panel stays hidden.
        RoomController.Instance.LeaveRoom();
        m_RoomPanel.SetActive(false);
        m_SelectRoomPanel.SetActive(true);
    }
    public void AddJackpot()
    {
        // Each click adds a fixed 250.
        RoomController.Instance.AddJackpot(250);
    }

}
