// Stand-in for Unity's runtime statics: Debug (standard output), Application, Screen, SystemInfo, Time (simulated,
// advanced only by EngineHost frames), Random (seeded by RANDOM_SEED), Input (the keys the host pressed) and SerializeField.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            EngineHost.Errors.Add(message?.ToString());
        }

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace?.Split('\n')[0].Trim();
            LogError(exception.GetType().Name + ": " + exception.Message + (where != null ? " " + where : ""));
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Bingo");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string loadedLevelName { get { return EngineHost.SceneName; } }

        public static void LoadLevel(string name) { EngineHost.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestScene(name); }

        /// <summary>
        /// Only logs the URL and opens nothing, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

        public static void Quit() { EngineHost.Quit(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>
        /// Hashed from the data path rather than from the hardware, so any two runs sharing a data
        /// path report the same identifier.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = unscaledTime = timeSinceLevelLoad = 0f;
            frameCount = 0;
        }
    }

    public static class Random
    {
        static System.Random s_Random = Create();

        static System.Random Create()
        {
            string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
            return int.TryParse(seed, out int s) ? new System.Random(s) : new System.Random();
        }

        internal static void Reset() { s_Random = Create(); }

        public static float value { get { return (float)s_Random.NextDouble(); } }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so the maximum itself is never returned, unlike Unity's
            // float Range, which includes it.
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineHost.s_Keys.Contains(key); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
