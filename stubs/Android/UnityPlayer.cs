// Stand-in for the Android side's com.unity3d.player.UnityPlayer and the game's activity: logs the bridge messages; no ad is ever available.
using UnityEngine;

namespace AndroidStandIns
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public void ReciveMessageFromUnity(int type, string message)
        {
            Debug.Log("Activity message " + type + ": " + message);
        }

        public bool getBigNativeFlag()
        {
            return false;
        }

        public bool getIntersFlag()
        {
            return false;
        }

        public bool getVideoFlag()
        {
            return false;
        }

        public bool isSupportExit()
        {
            return false;
        }

        public void startActivity(Intent intent)
        {
            var target = intent.Extras.TryGetValue(Intent.EXTRA_INTENT, out var inner) ? (Intent)inner : intent;
            string file = target.Extras.TryGetValue(Intent.EXTRA_STREAM, out var uri) ? ((Uri)uri).Path : null;
            Debug.Log("Activity starts " + intent.Action + ": " + target.Action + " " + target.Type + " " + file + (System.IO.File.Exists(file) ? " (exists)" : " (missing)"));
        }
    }
}
