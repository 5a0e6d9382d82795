// Stand-in for UnityEngine's runtime services: Time, Screen, Input, Application, PlayerPrefs, Resources and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>Settable for the host's window.</summary>
        public static int width = 800, height = 600;
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        /// <summary>
        /// Unlike Unity, which reports an error for an axis name not set up in its input settings,
        /// this stub gives 0 for any name the host has not set.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        /// <summary>The host's input: an axis held for the next frame.</summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>The host's input: a touch that begins on the next frame at a screen pixel.</summary>
        public static void BeginTouch(float x, float y)
        {
            touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) } };
        }

        internal static void Clear()
        {
            _axes.Clear();
            touches = new Touch[0];
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        Android = 11
    }

    public static class Application
    {
        /// <summary>Set by the host; by default the setting UNITY_PLATFORM, else the desktop player of this machine.</summary>
        public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform set) ? set
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate;

        public static void OpenURL(string url)
        {
            // Prints the address through the engine, where Unity opens it in a browser.
            Engine.Print("Open URL: " + url);
        }
    }

    /// <summary>Kept in the file the setting PLAYERPREFS_FILE names (playerprefs.txt by default), read at start.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        internal static void Read()
        {
            _values.Clear();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
                {
                    _values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, _values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static string GetString(string key)
        {
            return _values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value.ToString();
        }

        public static int GetInt(string key)
        {
            return _values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : 0;
        }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>The game's Resources/path.png beside the program, or null when it is not there.</summary>
        public static T Load<T>(string path) where T : Sprite, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            // Only the file's presence is checked here, so the sprite gets its name but no image
            // data, whereas Unity loads the asset itself.
            return File.Exists(file) ? new T { name = Path.GetFileNameWithoutExtension(file) } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message == null ? "Null" : message.ToString());
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
