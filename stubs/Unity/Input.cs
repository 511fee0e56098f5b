// A stand-in for the Unity engine: input as the host sets it, and the application, screen and log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds input only as the host sets it through the Set methods, without reading devices, and
    /// EndFrame clears key presses and scroll every frame. KeyCode keeps a few members numbered
    /// from 1, unlike Unity's values such as A = 97.
    /// </summary>
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum CursorLockMode { None, Locked }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly bool[] Buttons = new bool[3];
        private static readonly HashSet<KeyCode> KeysDown = new();
        private static readonly Dictionary<string, float> Axes = new();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static bool touchSupported { get; set; }
        public static Touch[] touches { get; set; } = Array.Empty<Touch>();
        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => Buttons[button];
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        /// <summary>
        /// An axis never set reads 0 here, whereas Unity throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;

        public static void SetMouseButton(int button, bool down) => Buttons[button] = down;
        public static void SetKeyDown(KeyCode key) => KeysDown.Add(key);
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;

        /// <summary>Keys pressed and the scroll last one frame.</summary>
        internal static void EndFrame()
        {
            KeysDown.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; set; } =
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Residuum");
        public static void Quit() => Engine.Quitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) =>
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine +
                              string.Join(Environment.NewLine, (exception.StackTrace ?? "").Split('\n').Take(4).Select(l => l.TrimEnd())));
    }
}
