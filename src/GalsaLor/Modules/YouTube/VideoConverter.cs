using UnityEngine;


namespace GalsaLor.Modules.YouTube
{
    public class VideoConverter
    {
        private static VideoClass video;
        private static bool inited = false;
        /// <summary>
        /// Stores the video in a static field shared by every caller.
        /// </summary>
        public static void SetCallback(VideoClass v)
        {
            video = v;
        }
        public static void Convert(string input, string output)
        {

        }
    }
}
