// Stands in for Unity's Application, Screen, Time, Input, Debug and their enums.
using System.Collections.Generic;
using System.IO;
using StubEngine;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { Belarusian = 3, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Ukrainian = 38 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public enum KeyCode { Escape = 27, Space = 32, W = 119 }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => Host.Platform;
        public static SystemLanguage systemLanguage => Host.Language;
        public static string dataPath => Host.DataFolder;
        public static string streamingAssetsPath => Path.Combine(Host.DataFolder, "StreamingAssets");
        public static string identifier => "com.example.hiddenobjects";
        /// <summary>
        /// Always reports a local network, whereas Unity reports the device's actual connection,
        /// including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit() => Host.Quit();
    }

    public static class Screen
    {
        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;
        /// <summary>
        /// The whole screen, whereas Unity leaves out notches and other cut-outs on devices that
        /// have them.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static bool fullScreen { get; set; } = true;
    }

    public static class Time
    {
        static double now;
        public static float time => (float)now;
        public static float deltaTime => Host.FrameTime;
        internal static int frameCount;

        internal static void Advance()
        {
            now += Host.FrameTime;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Always 0 for any name, whereas Unity gives the axis value and throws for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Log("[warn] " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Host.Log("[error] " + (message?.ToString() ?? "Null"));
    }
}
