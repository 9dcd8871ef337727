// The engine stand-in's driver: the internal API through which the player and the tests run the game.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StubEngine
{
    internal static class Host
    {
        internal static string DataFolder = FindDataFolder();
        internal static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "hidden-objects-save");
        internal static int ScreenWidth = 1280;
        internal static int ScreenHeight = 720;
        internal static float FrameTime = 1f / 30;
        internal static RuntimePlatform Platform = RuntimePlatform.Android;
        internal static SystemLanguage Language = SystemLanguage.English;
        internal static Action<string> LogHandler = null;
        // The device clock (UnbiasedTime): the machine's clock when the run starts, then simulated time,
        // which runs on while the game is paused and runs no frames.
        internal static DateTime Clock = DateTime.Now;
        static bool _Paused;

        static string FindDataFolder()
        {
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "data"))) return Path.Combine(d.FullName, "data");
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        internal static void Log(string line)
        {
            if (LogHandler != null) LogHandler(line);
            else Console.WriteLine(line);
        }

        internal static void RegisterScene(string name, Action build) => Runtime.scenes[name] = build;

        internal static void Start(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            Frame();
        }

        internal static string ActiveScene => Runtime.activeScene;

        internal static void Frame()
        {
            Clock = Clock.AddSeconds(FrameTime);
            if (!_Paused) Runtime.Frame();
        }

        internal static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void Reset()
        {
            Runtime.Reset();
            Pointer.Reset();
            Time.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            // Every reset seeds Random with 0, so each run gives the same sequence, whereas Unity
            // seeds Random differently at each start.
            UnityEngine.Random.InitState(0);
            QuitRequested = false;
            OpenedUrls.Clear();
            Clock = DateTime.Now;
            _Paused = false;
        }

        internal static List<T> FindAll<T>(bool activeOnly = true)
        {
            var list = new List<T>();
            foreach (var c in Runtime.Components(activeOnly))
                if (c is T t) list.Add(t);
            return list;
        }

        internal static void Tap(float x, float y) => Pointer.Queue(new[] { new Vector2(x, y) });

        internal static void Drag(float x1, float y1, float x2, float y2)
        {
            const int steps = 5;
            var points = new Vector2[steps + 1];
            for (int i = 0; i <= steps; i++)
                points[i] = Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), (float)i / steps);
            Pointer.Queue(points);
        }

        internal static void KeyDown(KeyCode key) => Pointer.QueueKey(key);

        internal static void Pause(bool paused)
        {
            foreach (var b in FindAll<MonoBehaviour>(false))
                if (b.awoken) Runtime.Send(b, "OnApplicationPause", paused);
            _Paused = paused;
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var b in FindAll<MonoBehaviour>(false))
                if (b.awoken) Runtime.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static bool QuitRequested { get; private set; }
        internal static List<string> OpenedUrls { get; } = new List<string>();
    }
}
