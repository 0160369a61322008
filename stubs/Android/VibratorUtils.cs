// Stand-in for the Android plugin com.unityplugins.androidplugins.androidutilslib.VibratorUtils: logs the vibrations.
using System;
using UnityEngine;

namespace AndroidStandIns
{
    [JavaClass("com.unityplugins.androidplugins.androidutilslib.VibratorUtils")]
    public static class VibratorUtils
    {
        private static Activity activity;

        public static void Init(Activity context)
        {
            activity = context;
        }

        public static void Vibrate(int ms)
        {
            if (activity == null)
            {
                throw new InvalidOperationException("VibratorUtils.Init was not called");
            }
            Debug.Log("Vibrate " + ms + " ms");
        }
    }
}
