using System.Diagnostics;
using System.Threading.Tasks;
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
        public static void SetVideo(VideoClass v)
        {
            video = v;
        }
        /// <summary>
        /// Extracts the audio track with the ffmpeg program; the finish callback comes back on the
        /// main thread once ffmpeg exits.
        /// </summary>
        public static async void Convert(string input, string output)
        {
            var info = new ProcessStartInfo("ffmpeg", $"-nostdin -loglevel error -y -i \"{input}\" -vn -c:a libvorbis \"{output}\"") { UseShellExecute = false };
            using (var ffmpeg = Process.Start(info))
            {
                await Task.Run(() => ffmpeg.WaitForExit());
            }
            YouTubeUI.Instance.OnConvertingFinish(video);
        }
    }
}
