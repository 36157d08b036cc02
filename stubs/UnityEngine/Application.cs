// Stand-in for UnityEngine.Application: the Android player the game ships for, its data folder and its log event.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English = 10,
        German = 15,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void LowMemoryCallback();

        private static string _persistentDataPath;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;

        /// <summary>A new run (Engine.Reset) starts with no listeners, as a new player process does.</summary>
        internal static void ClearEvents()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            lowMemory = null;
        }

        /// <summary>
        /// The platform is always Android in this stub, even on a desktop or in the editor, where
        /// Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static string identifier { get; set; } = "com.caldanex.game";
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "CaldaNex";
        public static string companyName { get; set; } = "CaldaNex";
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

        /// <summary>The player's data folder; the start sets it (--data DIR).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "caldanex-player");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>The URLs the game asked to open, newest last.</summary>
        public static readonly System.Collections.Generic.List<string> OpenedUrls = new System.Collections.Generic.List<string>();

        public static void OpenURL(string url)
        {
            // This stub only records the URL and logs it, while Unity hands the URL to the
            // operating system to open.
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        public static void Quit(int exitCode)
        {
            Engine.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            // As in Unity, only the main thread's messages reach logMessageReceived.
            if (Engine.IsMainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void RaiseLowMemory()
        {
            lowMemory?.Invoke();
        }
    }
}
