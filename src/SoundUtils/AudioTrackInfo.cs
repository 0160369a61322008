/*
 * A serializable record of one track's file path, title, artist and length, with the length kept
 * as text in time_ms.
 */
using System;

namespace SoundUtils
{
    [Serializable]
    public class AudioTrackInfo
    {
        public string path;
        public string title;
        public string artist;
        public string time_ms;

        public AudioTrackInfo(string path, string title, string artist, string time_ms)
        {
            this.path = path;
            this.title = title;
            this.artist = artist;
            this.time_ms = time_ms;
        }
    }
}
