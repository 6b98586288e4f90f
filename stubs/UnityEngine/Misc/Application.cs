// Stand-in for the Unity engine (UnityEngine.Application, NetworkReachability): data folder, version, log, quitting and focusChanged events (quitting raised on quit); OpenURL and Quit are recorded for UnityPlayer.Player.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        public static event Action<bool> focusChanged;

        /// <summary>
        /// These are fixed strings here; Unity reads the version and product name from the
        /// project's player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static string productName => "Raft Survival";
        /// <summary>
        /// This stub always reports a local network; Unity reports the device's actual connection
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RAFT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".raftsurvival");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            UnityPlayer.Player.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            UnityPlayer.Player.QuitRequested = true;
        }

        internal static void RaiseQuitting()
        {
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            quitting = null;
            focusChanged = null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
