/*
 * Boots the game to the start menu and checks that no exception is logged. Also checks that the
 * last track and mode chosen come back after a new boot through SelectLastTrack and
 * SelectLastMode, and that the track comes back only while its file still exists.
 */
using System.IO;
using System.Linq;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.Managers;
using SoundUtils;
using Xunit;

namespace MusicRacer.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootReachesTheMenuAndAsksForABanner()
        {
            Boot();

            Assert.IsType<StartMenuState>(MainManager.MainStateMachine.State);
            Assert.NotNull(StartMenuLogic.Instance.state);
            Assert.False(Scenes.LoadingScreen.activeSelf);
            Assert.Contains("Activity message 4: 0", Logs);
            Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TrackAndModeSurviveANewStartWhileTheFileIsThere()
        {
            Boot();
            string song = Path.Combine(Data, "song.wav");
            // The restore only checks that the file exists; these 16 bytes are never played.
            File.WriteAllBytes(song, new byte[16]);
            StartMenuLogic.Instance.SelectTrack(new AudioTrackInfo(song, "Title", "Artist", "61000"));
            StartMenuLogic.Instance.SelectMode("LevelMode_Hard");

            Boot();
            StartMenuLogic.Instance.SelectLastTrack();
            StartMenuLogic.Instance.SelectLastMode();
            // The chosen track and mode are read back by name from the private levelArgs
            // dictionary.
            var args = (System.Collections.Generic.Dictionary<string, object>)Wire.Get(StartMenuLogic.Instance, "levelArgs");
            var track = (AudioTrackInfo)args["AudioTrackInfo"];
            Assert.Equal((song, "Title", "Artist", "61000"), (track.path, track.title, track.artist, track.time_ms));
            Assert.Equal("LevelMode_Hard", args["LevelMode"]);

            // Once the file is gone, the same saved choice is dropped on the next boot.
            File.Delete(song);
            Boot();
            StartMenuLogic.Instance.SelectLastTrack();
            Assert.False(StartMenuLogic.isTrackSelected);
        }
    }
}
