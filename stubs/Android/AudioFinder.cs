// Stand-in for the Android plugin com.unityplugins.androidplugins.audiohelper.AudioFinder: the app's internal data path and the audio files of the device's music folder.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FMOD;
using FMODUnity;
using UnityEngine;

namespace AndroidStandIns
{
    [JavaClass("com.unityplugins.androidplugins.audiohelper.AudioFinder")]
    public static class AudioFinder
    {
        private static readonly string[] AudioExtensions = { ".mp3", ".ogg", ".wav", ".m4a", ".mp4" };

        private static string MusicFolder => Path.Combine(Application.persistentDataPath, "Music");

        public static string getInternalDataPath(Activity activity)
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// Four strings per audio file under the music folder, in path order: path, title (the
        /// file name without extension), artist (its tag, or "&lt;unknown&gt;" as untagged files show on
        /// Android) and the duration in ms (0 when the file can't be decoded).
        /// </summary>
        public static string[] parseAllAudio(Activity activity)
        {
            var found = new List<string>();
            if (!Directory.Exists(MusicFolder))
            {
                return found.ToArray();
            }
            foreach (string path in Directory.GetFiles(MusicFolder, "*", SearchOption.AllDirectories).OrderBy(p => p, System.StringComparer.Ordinal))
            {
                if (AudioExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
                {
                    RuntimeManager.Instance.coreSystem.createSound(path, MODE.CREATESAMPLE, out Sound sound);
                    sound.getLength(out uint ms, TIMEUNIT.MS);
                    sound.release();
                    found.AddRange(new[] { path, Path.GetFileNameWithoutExtension(path), Artist(path), ms.ToString() });
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The artist tag of the file (ID3, Vorbis comment, RIFF INFO …) as ffprobe reads it, or "&lt;unknown&gt;".
        /// </summary>
        private static string Artist(string path)
        {
            var info = new ProcessStartInfo("ffprobe", new[] { "-v", "error", "-show_entries", "format_tags=artist:stream_tags=artist", "-of", "default=nw=1:nk=1", path }) { RedirectStandardOutput = true };
            using (var ffprobe = Process.Start(info))
            {
                string artist = ffprobe.StandardOutput.ReadToEnd().Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.Length > 0);
                ffprobe.WaitForExit();
                return artist ?? "<unknown>";
            }
        }
    }
}
