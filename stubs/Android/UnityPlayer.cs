// Stand-in for the Android side's com.unity3d.player.UnityPlayer and the game's activity: logs the bridge messages and the intents it starts; no ad is ever available; billing answers each Pay unpaid, back to the MarReceive object on the next frame.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
            if (type == 2)
            {
                AnswerPay(message);
            }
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

        /// <summary>The payResult billing answers with: unpaid, unless a test sets the game's paid code.</summary>
        public static int PayResultCode = -1;

        private static void AnswerPay(string order)
        {
            var result = new JObject { ["payResult"] = PayResultCode, ["productId"] = JObject.Parse(order)["ProductId"], ["orderId"] = Guid.NewGuid().ToString("N") };
            string answer = new JObject { ["type"] = 5, ["msg"] = result.ToString(Formatting.None) }.ToString(Formatting.None);
            Debug.Log("Activity pay answer: " + answer);
            Engine.Post(() =>
            {
                foreach (var component in GameObject.Find("MarReceive").components)
                {
                    component.GetType().GetMethod("recieveMessageFromAndroid")?.Invoke(component, new object[] { answer });
                }
            });
        }
    }
}
