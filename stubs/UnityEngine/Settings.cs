// Stand-in for UnityEngine's QualitySettings, AudioSettings and SystemInfo: they keep the values set on them.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 3;

        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;

        public static int GetQualityLevel() => level;

        internal static void Reset()
        {
            level = 3;
            vSyncCount = 1;
        }
    }

    public struct AudioConfiguration
    {
        public int dspBufferSize;
    }

    public static class AudioSettings
    {
        private static AudioConfiguration configuration = new AudioConfiguration { dspBufferSize = 1024 };

        public static AudioConfiguration GetConfiguration() => configuration;

        public static bool Reset(AudioConfiguration config)
        {
            configuration = config;
            return true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed string on every run and machine, unlike Unity, which gives one for each
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier => "5f3c9a1e7b2d4e6f8a0b1c2d3e4f5a6b";
    }
}
