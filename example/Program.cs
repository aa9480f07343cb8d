// The host: plays Unity's part for the game. It registers the scene builders, loads the first scene, runs frames
// and reads typed commands (see README) from standard input, one a line; end of input quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "Loading");
        EngineHost.Run(1f);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + Commands.Run(line));
            }
        }
        EngineHost.Quit();
    }
}
