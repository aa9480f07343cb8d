/*
 * On start, gives each room its array index and highlights only the room whose index equals the
 * player's selected room.
 */
using UnityEngine;

public class ScrollRooms : MonoBehaviour
{
    public ScrollRoom[] rooms;

    void Start()
    {
        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i].Init(i);
            rooms[i].HighlightRoom(i == Singleton<PlayerController>.Instance.GetSelectedRoom());
        }
    }
}
