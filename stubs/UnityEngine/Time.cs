// Stand-in for UnityEngine's Time: the virtual clock that Engine.Step advances by one frame of Engine.FramesPerSecond.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => unscaledDeltaTime * timeScale;
        public static float unscaledDeltaTime => (float)step;
        private static double step, scaled, unscaled;
        public static float time => (float)scaled;
        public static float unscaledTime => (float)unscaled;
        /// <summary>
        /// Follows the virtual clock, not wall-clock time as in Unity, so it stands still between
        /// steps.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        internal static int frameCount { get; private set; }

        internal static void Advance()
        {
            step = 1d / Engine.FramesPerSecond;
            scaled += timeScale * step;
            unscaled += step;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            step = 1d / Engine.FramesPerSecond;
            scaled = 0;
            unscaled = 0;
            frameCount = 0;
        }
    }
}
