/*
 * Runs the audio code on generated click tracks. The spectrum analysis and beat map must put one
 * peak at each click. The player must stay paused through its start delay and then follow the game
 * clock. The track finder must list a music folder's audio files by title and leave out video
 * files.
 */
using System.IO;
using System.Linq;
using MusicRacer.Host;
using SoundUtils;
using UnityEngine;
using Xunit;

namespace MusicRacer.Tests
{
    public class AudioTests : GameTest
    {
        [Fact]
        public void BeatMapPeaksAtTheClicksAndIsZeroBetween()
        {
            Boot(0.1f);
            var sound = FmodManager.CreateSound(Wav.ClickTrack(Path.Combine(Data, "clicks.wav"), 6, 1, 2, 3, 4, 5));
            sound.getLength(out uint pcm, FMOD.TIMEUNIT.PCM);
            // Division comes before the doubling, so a partial 2048-sample block is dropped: 10000
            // samples give 10000 / 2048 = 4, and then 8 windows.
            uint windows = pcm / 2048 * 2;
            TrackAnalyzer.AnalyzeTrack(sound, 2048, TrackAnalyzer.FFTWindowing.Magic, windows, 32, out float[][] spectrums, out float[] amplitudes);
            TrackAnalyzer.GetBeatmap(spectrums, 0, spectrums[0].Length / 22, out float[] beatmap);

            // The windows are taken to cover the 6-second click track evenly, which turns a window
            // index into seconds; the clicks sit at 1 to 5 s.
            float secondsPerWindow = 6f / windows;
            var peaks = Enumerable.Range(0, beatmap.Length).Where(i => beatmap[i] > 0).Select(i => i * secondsPerWindow).ToArray();
            Assert.Equal(5, peaks.Length);
            for (int click = 1; click <= 5; click++)
                Assert.InRange(peaks[click - 1], click - 0.05f, click + 0.05f);
            // Just after the first click, the amplitude must be more than ten times the amplitude
            // at the quiet point halfway to the second click.
            Assert.True(amplitudes[(int)(1.01f / secondsPerWindow)] > 10 * amplitudes[(int)(1.5f / secondsPerWindow)]);
        }

        [Fact]
        public void PlayerHoldsTheDelayThenFollowsTheClock()
        {
            Boot(0.1f);
            var player = new GameObject("player").AddComponent<AudioPlayer>();
            player.SetSound(FmodManager.CreateSound(Wav.ClickTrack(Path.Combine(Data, "song.wav"), 10, 1)));
            player.PlayDelayed(4);

            // 3.9 s is still inside the 4 s delay; 1.1 s more reaches 5 s, which is one second
            // into the sound.
            Game.Run(3.9f);
            Assert.Equal(0, player.Time_sec);
            Assert.True(player.IsPaused());
            Game.Run(1.1f);
            Assert.InRange(player.Time_sec, 0.95f, 1.05f);
            Assert.False(player.IsPaused());
        }

        [Fact]
        public void TrackFinderListsTheMusicFolderByTitleWithoutVideos()
        {
            Boot(0.1f);
            string music = Path.Combine(Data, "Music");
            Wav.ClickTrack(Path.Combine(music, "b.wav"), 1);
            Wav.ClickTrack(Path.Combine(music, "a", "c.wav"), 2);
            // A video file that holds valid audio must still be skipped, while c.wav, one folder
            // down, is found and sorts after b.
            File.Copy(Path.Combine(music, "b.wav"), Path.Combine(music, "a.mp4"));

            TrackFinder.FindTracks();

            Assert.Equal(new[] { "b", "c" }, TrackFinder.TracksData.Select(t => t.title));
            // c is the 2-second track, so its length reads as 2000 ms.
            Assert.Equal("2000", TrackFinder.TracksData[1].time_ms);
        }
    }
}
