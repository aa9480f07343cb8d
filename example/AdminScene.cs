// The Admin scene builder: the room group and room selectors, and the watched room's panel with its game info (see Scenes.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Number of group buttons built under the group panel; with 1, Build.Many makes one button
    /// named groupButton0.
    /// </summary>
    const int RoomGroups = 1;

    /// <summary>
    /// Builds each panel hidden before its children, since they are parented to its transform. The
    /// GameInfoAdmin built inside the room panel is then handed to a new RoomBroadcaster as
    /// adminGameInfo, so both hold the same component.
    /// </summary>
    static void Admin()
    {
        AdminGUI admin = Build.Add<AdminGUI>("AdminGUI");
        Transform t = admin.transform;
        admin.m_GroupPanel = Build.Obj("groupPanel", t, false);
        admin.m_GroupButtons = Build.Many<Button>("groupButton", RoomGroups, admin.m_GroupPanel.transform);
        admin.m_GroupNames = Names(admin.m_GroupButtons);
        admin.m_SelectRoomPanel = Build.Obj("selectRoomPanel", t, false);
        admin.m_RoomButtons = Build.Many<Button>("roomButton", Rooms, admin.m_SelectRoomPanel.transform);
        admin.m_RoomNames = Names(admin.m_RoomButtons);
        admin.m_RoomPanel = Build.Obj("roomPanel", t, false);
        admin.m_RoomName = Build.Add<Text>("roomName", admin.m_RoomPanel.transform);
        admin.m_AddJackpotButton = Build.Add<Button>("addJackpotButton", admin.m_RoomPanel.transform);
        GameInfoAdmin info = Build.Add<GameInfoAdmin>("GameInfoAdmin", admin.m_RoomPanel.transform);
        Build.Add<RoomBroadcaster>("RoomBroadcaster").m_ElementsBrodcastGUI = new RoomBroadcaster.ElementsBrodcastGUI { adminGameInfo = info };
        Build.Add<EventSystem>("EventSystem");
    }

    /// <summary>
    /// Gives each button its own child Text named name, in array order, so m_RoomNames[i] sits
    /// under m_RoomButtons[i]; an empty array gives an empty result.
    /// </summary>
    static Text[] Names(Button[] buttons)
    {
        return buttons.Select(button => Build.Add<Text>("name", button.transform)).ToArray();
    }
}
