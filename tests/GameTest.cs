/*
 * Base for the game tests: each test gets its own data directory and a fixed random seed through
 * environment variables, a reset engine and cleared static game state, and Dispose resets the
 * engine again before deleting that directory. The static helpers start scenes, set the server
 * clock, run text commands and look up components and shown texts.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh GUID per test instance keeps tests from sharing saved files.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "bingo-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("WEB_ROOT", null);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "7");
        EngineHost.Reset();
        // The game's statics outlive a scene, as in one run of the game: each test starts as a new run.
        BackendController.PlayFabId = null;
        BackendController.leaderboardPosition = BackendController.friendLeaderboardPosition = BackendController.leaderboardRoomPosition = 0;
        // The friends list is private, so reflection replaces it with an empty list.
        typeof(BackendController).GetField("friends", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.Generic.List<string>());
        Loading.gameInfoLoaded = Loading.economyInfoLoaded = AdminGUI.gameInfoLoaded = AdminGUI.economyInfoLoaded = false;
        PlayerController.IAmAnAdmin = false;
    }

    protected static void Start(string scene)
    {
        Scenes.Register();
        EngineHost.LoadScene(scene);
        EngineHost.Run(1f);
    }

    // The offline start, into the main menu with its tutorial panel shown.
    protected static void StartOffline()
    {
        Start("Loading");
        Run("call Loading.OnPlayOfflineOK");
        EngineHost.Run(2f);
    }

    // The game's server clock (offline the machine's clock from the start) set to a given time.
    protected static void SetServerTime(DateTime time)
    {
        typeof(BackendController).GetField("serverTimeOnStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, time);
        // Both anchors are set together so the given time counts as the server time at this
        // moment.
        typeof(BackendController).GetField("localTimeOnStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow);
    }

    protected static string Run(string command)
    {
        string result = Commands.Run(command);
        // Any result containing error, in that exact case, fails the test at the command that
        // caused it.
        Assert.DoesNotContain("error", result);
        return result;
    }

    protected static T Find<T>(string target = null) where T : Component
    {
        return (T)Commands.Find(target ?? typeof(T).Name, true);
    }

    protected static string TextOf(Text text)
    {
        // A hidden text fails with its name rather than returning content nobody sees.
        Assert.True(text.gameObject.activeInHierarchy, text.name + " is not shown");
        return text.text;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(DataPath, true);
    }
}
