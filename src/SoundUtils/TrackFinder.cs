/*
 * Builds a static, title-sorted list of audio tracks by calling a Java helper through Unity's
 * Android bridge. FindTracks takes only the Android path, and FindTracks_Windows fills a fixed
 * one-entry list instead. Any exception in the Java calls or the parsing leaves TracksData as an
 * empty array. TracksData is null until one of these methods runs.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace SoundUtils
{
    public static class TrackFinder
    {
        private  static AudioTrackInfo[] _tracksData;
        public static AudioTrackInfo[] TracksData => _tracksData;

        public static void FindTracks()
        {
            FindTracks_Android();
        }

        public static void FindTracks_Windows()
        {
            _tracksData = new AudioTrackInfo[]
            {
                new AudioTrackInfo("/Users/listener/Music/iTunes/iTunes Media/Music/Stellardrone/Between The Rings/02 Breathe In The Light.mp3", "Empty Element", "null", "215000")
            };

        }

        public static void FindTracks_Android()
        {
            try
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaClass androidFinder = new AndroidJavaClass("com.unityplugins.androidplugins.audiohelper.AudioFinder"))
                        {
                            // The helper returns a flat array with four strings per track, passed
                            // in order to the AudioTrackInfo constructor. A length that is not a
                            // multiple of four throws on the last group, which ends in the empty
                            // list.
                            string[] allAudios = androidFinder.CallStatic<string[]>("parseAllAudio", activity);
                            List<AudioTrackInfo> audioTracks = new List<AudioTrackInfo>();
                            int i = 0;
                            int j = 0;
                            while (i < allAudios.Length)
                            {
                                AudioTrackInfo track = new AudioTrackInfo(allAudios[i], allAudios[i + 1], allAudios[i + 2], allAudios[i + 3]);
                                // Only the path is checked: a group whose path ends in .mp4 is
                                // dropped, and reading moves on to the next four strings.
                                if (!track.path.EndsWith(".mp4"))
                                {
                                    audioTracks.Add(track);
                                }
                                i += 4;
                                j++;
                            }
                            _tracksData = audioTracks.ToArray();
                            // The sort compares titles with string.CompareTo, and a null title
                            // throws, which also ends in the empty list.
                            Array.Sort(_tracksData, (x, y) => x.title.CompareTo(y.title));

                        }
                    }
                }
            }
            catch(Exception e)
            {
                DebugOnScreen.Debuger.LogError(e);
                _tracksData = new AudioTrackInfo[0];
            }
        }

       
    }
}
