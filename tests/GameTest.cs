using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "bingo-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("WEB_ROOT", null);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "7");
        EngineHost.Reset();
        // The backend's statics outlive a scene, as in one run of the game: each test starts as a new run.
        BackendController.PlayFabId = null;
        BackendController.leaderboardPosition = BackendController.friendLeaderboardPosition = BackendController.leaderboardRoomPosition = 0;
    }

    protected static void Start(string scene)
    {
        Scenes.Register();
        EngineHost.LoadScene(scene);
        EngineHost.Run(1f);
    }

    protected static string Run(string command)
    {
        string result = Commands.Run(command);
        Assert.DoesNotContain("error", result);
        return result;
    }

    protected static T Find<T>(string target = null) where T : Component
    {
        return (T)Commands.Find(target ?? typeof(T).Name);
    }

    protected static string TextOf(Text text)
    {
        Assert.True(text.gameObject.activeInHierarchy, text.name + " is not shown");
        return text.text;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(DataPath, true);
    }
}
