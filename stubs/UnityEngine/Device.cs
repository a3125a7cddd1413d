// Stand-in for Unity's device and platform classes: time, screen, input, preferences, resources,
// and the Android bridge. The host sets what the phone would report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

    public enum KeyCode { None, Escape }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = time = 0;
        }
    }

    /// <summary>
    /// The device has a portrait size and is held upright or turned. A fixed orientation keeps the
    /// screen that way; AutoRotation follows the device.
    /// </summary>
    public static class Screen
    {
        static int portraitWidth, portraitHeight;
        static ScreenOrientation fixedTo, device;
        public static int sleepTimeout;

        public static ScreenOrientation orientation
        {
            get => fixedTo == ScreenOrientation.AutoRotation ? device : fixedTo;
            set => fixedTo = value;
        }

        static bool Landscape => orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
        public static int width => Landscape ? portraitHeight : portraitWidth;
        public static int height => Landscape ? portraitWidth : portraitHeight;

        public static void SetDevice(int width, int height)
        {
            portraitWidth = width;
            portraitHeight = height;
        }

        /// <summary>Turns the device between upright and on its side.</summary>
        public static void Rotate() =>
            device = device == ScreenOrientation.Portrait ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

        internal static void Reset()
        {
            SetDevice(720, 1280);
            fixedTo = device = ScreenOrientation.Portrait;
            sleepTimeout = 0;
        }
    }

    /// <summary>Holds what the host feeds for one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        static KeyCode keyDown;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;

        /// <summary>A touch at pixel (x, y), origin bottom-left.</summary>
        public static void Touch(float x, float y)
        {
            mouseDown = true;
            mousePosition = new Vector3(x, y, 0);
        }

        public static void Press(KeyCode key) => keyDown = key;

        internal static void Clear()
        {
            mouseDown = false;
            keyDown = KeyCode.None;
        }
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.example.hiddenwords";

        public static void OpenURL(string url) => Engine.Event("open " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Event("vibrate");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class WWW
    {
        /// <summary>Form encoding: a space becomes '+'.</summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    /// <summary>Integer preferences kept in a file of key=value lines, so a restart reads what was saved.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
            {
                values[kv[0]] = int.Parse(kv[1]);
            }
        }

        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void Save() => File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ResourceRequest
    {
        public bool isDone => true;
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Text assets are read from Resources/&lt;path&gt;.xml beside the program; other assets are the
    /// ones the host adds. Missing ones load as null.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        public static void Add(string path, params Object[] objects) => assets[path] = objects;

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return LoadAll<T>(path).FirstOrDefault();
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path, out Object[] found) ? found.OfType<T>().ToArray() : new T[0];

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
    }

    /// <summary>The Android bridge, answering from a small table of the device's system settings.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly Dictionary<string, int> systemSettings = new Dictionary<string, int> { ["accelerometer_rotation"] = 1 };

        public T Call<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();

        /// <summary>Settings.System.getInt(resolver, name) reads the table.</summary>
        public T CallStatic<T>(string methodName, params object[] args) =>
            className == "android.provider.Settings$System" && methodName == "getInt" ? (T)(object)systemSettings[(string)args[1]] : default;
    }
}
