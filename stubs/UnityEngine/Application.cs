// Stand-in for UnityEngine's Application: an Android phone on a local network, with the folders the host chose.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; private set; } = "";
        public static string streamingAssetsPath { get; internal set; } = "";
        public static string dataPath { get; internal set; } = "";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs the URL, unlike Unity, which hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            if (Engine.OnMainThread)
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            else
            {
                Engine.Post(() => logMessageReceived?.Invoke(condition, stackTrace, type));
            }
        }

        internal static void Reset(string path)
        {
            persistentDataPath = path;
            Directory.CreateDirectory(path);
            streamingAssetsPath = Path.Combine(path, "StreamingAssets");
            dataPath = path;
            targetFrameRate = -1;
            logMessageReceived = null;
        }
    }
}
