// Stand-in for Unity's Input, Screen, Time, Application and Debug (headless, nothing drawn):
// input comes from Engine.PointerDown/Move/Up and Engine.PressKey, one pointer event per frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public class Input
    {
        internal static readonly Queue<(int kind, Vector2 pos)> pointer = new Queue<(int, Vector2)>();
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool down, held, up;
        static Vector3 mouse;

        internal static void NextFrame()
        {
            down = up = false;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            if (pointer.Count == 0) return;
            var (kind, pos) = pointer.Dequeue();
            mouse = pos;
            if (kind == 0) down = held = true;
            else if (kind == 2) { held = false; up = true; }
        }

        internal static void Clear()
        {
            pointer.Clear();
            pendingKeys.Clear();
            keys.Clear();
            down = held = up = false;
            mouse = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKeyUp reports a key in the same frame it is pressed in this stub, unlike Unity, which
        /// reports it only in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static Vector3 mousePosition => mouse;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
    }

    public sealed class Screen
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which reports the real window or display
        /// size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public class Time
    {
        /// <summary>
        /// deltaTime is always the fixed FrameTime here, unlike Unity, which measures the real time
        /// the last frame took.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.time;
    }

    public class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static bool isMobilePlatform => false;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url) => Engine.Log.WriteLine("OpenURL " + url);
    }

    public class Debug
    {
        public static void Log(object message) => Engine.Log.WriteLine(message);
        public static void LogError(object message) => Engine.Log.WriteLine(message);
    }
}
