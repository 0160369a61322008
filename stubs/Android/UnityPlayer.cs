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
    }
}
