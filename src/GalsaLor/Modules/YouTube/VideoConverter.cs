using System.Diagnostics;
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
        /// <summary>
        /// Extracts the audio track with the ffmpeg program; the finish callback comes back on the
        /// main thread once ffmpeg exits.
        /// </summary>
        public static async void Convert(string input, string output)
        {
            var info = new ProcessStartInfo("ffmpeg") { UseShellExecute = false };
            foreach (var arg in new[] { "-nostdin", "-loglevel", "error", "-y", "-i", input, "-vn", "-c:a", "libvorbis", output })
            {
                info.ArgumentList.Add(arg);
            }
            using (var ffmpeg = Process.Start(info))
            {
                await ffmpeg.WaitForExitAsync();
            }
            YouTubeUI.Instance.OnConvertingFinish(video);
        }
    }
}
