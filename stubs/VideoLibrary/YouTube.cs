// Stand-in for libvideo's YouTube service: the site is a local catalogue folder (catalogue.json and <id>.mp4 files, set by the host); a download copies the video file, whose resolution is its picture's height.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace VideoLibrary
{
    public abstract class ServiceBase<T>
    {
        public abstract IEnumerable<T> GetAllVideos(string videoUri);
    }

    public class YouTube : ServiceBase<YouTubeVideo>
    {
        public static YouTube Default { get; } = new YouTube();

        public static string CatalogueFolder { get; set; }

        internal class Entry
        {
            public string id;
            public string title;
            public string duration;
        }

        internal static List<Entry> Catalogue()
        {
            string index = CatalogueFolder == null ? null : Path.Combine(CatalogueFolder, "catalogue.json");
            return index != null && File.Exists(index) ? JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(index)) : new List<Entry>();
        }

        public override IEnumerable<YouTubeVideo> GetAllVideos(string videoUri)
        {
            string id = videoUri.Substring(videoUri.IndexOf("v=", StringComparison.Ordinal) + 2);
            string file = CatalogueFolder == null ? null : Path.Combine(CatalogueFolder, id + ".mp4");
            if (file == null || !File.Exists(file))
            {
                throw new InvalidOperationException("Video unavailable: " + id);
            }
            return new[] { new YouTubeVideo(file) };
        }
    }

    public class YouTubeVideo
    {
        private readonly string file;

        internal YouTubeVideo(string file)
        {
            this.file = file;
        }

        /// <summary>
        /// The height of the video's picture, as ffprobe reads it (0 when it has none).
        /// </summary>
        public int Resolution
        {
            get
            {
                var info = new ProcessStartInfo("ffprobe", new[] { "-v", "error", "-select_streams", "v:0", "-show_entries", "stream=height", "-of", "csv=p=0", file }) { RedirectStandardOutput = true };
                using (var ffprobe = Process.Start(info))
                {
                    string height = ffprobe.StandardOutput.ReadToEnd().Trim();
                    ffprobe.WaitForExit();
                    return int.TryParse(height, out int pixels) ? pixels : 0;
                }
            }
        }

        public byte[] GetBytes()
        {
            return File.ReadAllBytes(file);
        }
    }
}
