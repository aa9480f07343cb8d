// The Game scene builder: the room screens, cards and end-of-game panels (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
    static void Game()
    {
    }
}
