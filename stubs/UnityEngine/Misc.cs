// Stand-in for UnityEngine's Time, Input, Debug, Application, Screen, Handheld, ScreenCapture, WWW and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal const double Step = 1.0 / 30;
        internal static double elapsed, unscaledElapsed;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Every frame lasts a fixed 1/30 s in this stub, so deltaTime is that step times
        /// timeScale, unlike Unity, which measures each frame's real duration.
        /// </summary>
        public static float deltaTime => (float)(Step * timeScale);
        public static float unscaledDeltaTime => (float)Step;
        public static float time => (float)elapsed;
        public static float realtimeSinceStartup => (float)unscaledElapsed;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Always false in this stub, for every button, unlike Unity, which reports real mouse
        /// presses.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => Log("Exception: " + exception);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData").Replace('\\', '/');
        public static string persistentDataPath
        {
            get => persistent;
            set { persistent = value.TrimEnd('/', '\\'); PlayerPrefs.Reload(); }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Always reports a local network in this stub, unlike Unity, which reports the device's
        /// actual connection, even though WWW here never reaches the network.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            EngineLoop.LastOpenedURL = url;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void Vibrate() { }
    }

    public static class ScreenCapture
    {
        // The (empty) file appears at the end of the frame, as Unity writes captures then.
        public static void CaptureScreenshot(string filename)
        {
            Console.Out.WriteLine("CaptureScreenshot: " + filename);
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            EngineLoop.atEndOfFrame.Add(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, new byte[0]);
            });
        }
    }

    // No network here: a request ends at once with an error and no data.
    public sealed class WWW : IEnumerator, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public bool isDone => true;
        public string error => "No network access: " + url;
        public byte[] bytes => new byte[0];
        public string text => "";
        public object Current => null;
        public bool MoveNext() => false;
        public void Reset() { }
        public void Dispose() { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
