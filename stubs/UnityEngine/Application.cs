// Stand-in for Unity's Application, Screen and Handheld (engine not rebuilt).
// Setting: UNITY_PERSISTENT_DATA_PATH places persistentDataPath (default: a folder under the system temp dir).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        /// <summary>The app's version string (a test may change it): a released build, not the audit one.</summary>
        public static string version = "1.1.0";
        /// <summary>What the device's network is (a test may set NotReachable).</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The data folder copied beside the game assembly.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
        }

        /// <summary>Ends the frame loop (EngineHost.Run stops; scripts get OnApplicationQuit at the end of the frame).</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.RequestQuit();
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static partial class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static partial class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }
}
