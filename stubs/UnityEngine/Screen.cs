// Stand-in for UnityEngine's Screen: a 1080x1920 phone screen that keeps the values set on it.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Only SetResolution changes these; setting orientation never swaps them as a rotating
        /// device would, and currentResolution stays 1080x1920.
        /// </summary>
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi => 420f;
        public static Resolution currentResolution => new Resolution { width = 1080, height = 1920 };
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        static Screen() => Reset();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
            orientation = ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }
}
