// Stand-in for the Unity engine's static services: Time, Input, Screen, Application, PlayerPrefs,
// Debug, Resources, SystemInfo, Handheld, GUI, AudioListener, Social, the editor attributes and the
// enums the scripts use. Nothing reaches a real device: time is simulated, input comes from the
// host, PlayerPrefs live in memory and are loaded from and saved to a file by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        internal static float timeValue, fixedTimeValue, unscaledValue, levelLoadTime, frameDelta;
        internal static bool inFixedStep;
        internal static int frameCount;
        static float scale = 1f;

        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = Engine.FrameTime * scale;
            timeValue += frameDelta;
            unscaledValue += Engine.FrameTime;
        }

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        /// <summary>
        /// Fixed at 0.02 and read-only here; in Unity 0.02 is only the default, and the property
        /// can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => inFixedStep ? fixedTimeValue : timeValue;
        public static float timeSinceLevelLoad => timeValue - levelLoadTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float unscaledTime => unscaledValue;
        /// <summary>
        /// Follows the simulated unscaled clock, so it always equals unscaledTime, whereas Unity
        /// reports real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledValue;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int fingerId { get; set; }
    }

    /// <summary>What the user does in the current frame; the host sets it before each frame.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static List<Touch> touchList = new List<Touch>();
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static Vector3 mousePos, tilt;
        internal static float horizontal;

        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Same test as GetKey: true on every frame the host lists the key, while Unity reports
        /// only the frame in which the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is modelled; any other button gives false, unlike Unity, which also tracks
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        /// <summary>
        /// Any axis but "Horizontal" reads 0; Unity reads its other configured axes and throws for
        /// an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0f;
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
        public static Vector3 acceleration => tilt;
        public static Vector3 mousePosition => mousePos;

        internal static void EndFrame()
        {
            keysDown.Clear();
            touchList.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            horizontal = 0f;
            tilt = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size of 1080 by 1920, while Unity reports the current screen
        /// resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum DeviceType { Handheld = 1, Desktop = 3 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class SystemInfo
    {
        public static DeviceType deviceType => Engine.deviceType;
    }

    public static class Application
    {
        internal static List<string> openedUrls = new List<string>();

        public static void LoadLevelAsync(int index) => Engine.pendingLoad = index;
        public static bool isLoadingLevel => Engine.pendingLoad >= 0;
        public static NetworkReachability internetReachability => Engine.reachability;
        public static string identifier => "com.Company.ProductName";
        public static void Quit() => Engine.quit = true;

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Engine.Out.WriteLine("Open URL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;

        internal static void Load(string file)
        {
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                if (p[0] == "i") values[key] = int.Parse(value);
                else if (p[0] == "f") values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else values[key] = value;
            }
        }

        internal static void Save(string file)
        {
            File.WriteAllLines(file, values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("log: " + message);
        public static void LogWarning(object message) => Engine.Log("warning: " + message);
        public static void LogError(object message) => Engine.Log("error: " + message);
    }

    public static class Resources
    {
        /// <summary>A blank placeholder asset named after the last part of the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Never returns null: a path with no asset still yields a fresh placeholder, whereas
            // Unity returns null when nothing is found.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            var asset = typeof(T) == typeof(Sprite) ? Sprite.Blank(name) : (Object)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return (T)asset;
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => AndroidJavaObject.calls.Add("Handheld.Vibrate()");
    }

    public static class GUI
    {
        // There is no screen to draw on: the host prints the UI objects instead.
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Social
    {
        static LocalUser user = new LocalUser();
        internal static Dictionary<string, double> achievements = new Dictionary<string, double>();
        internal static List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();

        public static ILocalUser localUser => user;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) achievements[achievementID] = progress;
            callback?.Invoke(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores.Add(new KeyValuePair<string, long>(board, score));
            callback?.Invoke(user.authenticated);
        }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = Engine.reachability != NetworkReachability.NotReachable && !Engine.declineNextSignIn;
                Engine.declineNextSignIn = false;
                callback?.Invoke(authenticated);
            }
        }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
