// Stand-in for UnityEngine's Time: the virtual clock that Engine.Step advances by Engine.FrameStep.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.FrameStep * timeScale;
        public static float unscaledDeltaTime => Engine.FrameStep;
        private static double scaled, unscaled;
        public static float time => (float)scaled;
        public static float unscaledTime => (float)unscaled;
        public static float realtimeSinceStartup => unscaledTime;
        internal static int frameCount { get; private set; }

        internal static void Advance()
        {
            scaled += (double)timeScale / Engine.FramesPerSecond;
            unscaled += 1d / Engine.FramesPerSecond;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            scaled = 0;
            unscaled = 0;
            frameCount = 0;
        }
    }
}
