/*
 * Exercises each music source of the start menu (phone files, the bundled library, the cloud
 * library, Audius and YouTube) against files the tests write into a music folder beside Data. Each
 * test writes its files first and then calls Start, which points Scenes.MusicFolder at that folder
 * and boots. Screens are driven with Script.Do taps and text entries on named objects, where row
 * numbers count from 1. Picking a track must fill levelArgs with a track FMOD can open, and must
 * open the mode panel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FMOD;
using GalsaLor.Modules.YouTube;
using MusicRacer.Host;
using MusicRacer.Logic;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using SoundUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MusicRacer.Tests
{
    public class MusicSourceTests : GameTest
    {
        string Music => Data + "-music";

        void Start()
        {
            Scenes.MusicFolder = Music;
            Boot(1);
        }

        /// <summary>
        /// Returns null until a track is chosen, since levelArgs holds no AudioTrackInfo before
        /// then.
        /// </summary>
        static AudioTrackInfo Picked()
        {
            var args = (Dictionary<string, object>)Wire.Get(StartMenuLogic.Instance, "levelArgs");
            return args.TryGetValue("AudioTrackInfo", out var track) ? (AudioTrackInfo)track : null;
        }

        /// <summary>
        /// Every fixture here is 2 seconds long, so FMOD must open the file and report a length
        /// between 1 and 3 seconds.
        /// </summary>
        static void AssertPlayable(AudioTrackInfo track)
        {
            Assert.Equal(RESULT.OK, FmodManager.CreateSound(track.path).getLength(out uint ms, TIMEUNIT.MS));
            Assert.InRange(ms, 1000u, 3000u);
        }

        static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// Reads the four rows of a page, named list0 to list3, such as TrendArtist0 to
        /// TrendArtist3.
        /// </summary>
        static string[] Slots(string list) => Enumerable.Range(0, 4).Select(i => Shown(list + i)).ToArray();

        static string[] Rows => UnityEngine.Object.FindObjectsOfType<TrackListElem>().Select(e => e.title.text).ToArray();

        static string[] Cells => UnityEngine.Object.FindObjectsOfType<YouTubeCell>().Select(c => c.trackInfo.title).ToArray();

        /// <summary>
        /// The mode panel counts as open when the first child of selectModeUI is active.
        /// </summary>
        static bool ModePanelOpen => StartMenuUIModule.Instance.selectModeUI.GetChild(0).gameObject.activeSelf;

        [Fact]
        public void PhoneTracksAreSearchedByTitleOrArtistKeptAsFavouritesAndARowPicksItsTrack()
        {
            // The files are written out of order, and the list must come back sorted by title.
            foreach (var name in new[] { "Gamma", "Alpha", "Beta" })
                Wav.ClickTrack(Path.Combine(Data, "Music", name + ".wav"), 2, 1);
            Start();
            Script.Do("tap PhoneTracksButton");
            Game.Run(1);
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Rows);
            Assert.Equal("0:02", UnityEngine.Object.FindObjectOfType<TrackListElem>().time.text);

            // The filter ignores case, so ET matches only Beta. A filter that matches nothing
            // leaves all three rows, and an empty filter clears it.
            Script.Do("set TrackSearchField ET");
            Assert.Equal(new[] { "Beta" }, Rows);
            Script.Do("set TrackSearchField unknown");
            Assert.Equal(3, Rows.Length);
            Script.Do("set TrackSearchField ");

            // The third row is Gamma; the favourites toggle then lists it alone, and it is stored
            // under its full path.
            UnityEngine.Object.FindObjectsOfType<TrackListElem>()[2].ToggleFav();
            Script.Do("tap SelectLocalTrackUI.FavToggle");
            Assert.Equal(new[] { "Gamma" }, Rows);
            Assert.True(PlayerStorage.CurrData.favTracks.ContainsKey(Path.Combine(Data, "Music", "Gamma.wav")));

            Script.Do("tap TrackListElem(Clone)");
            Assert.Equal("Gamma", Picked().title);
            AssertPlayable(Picked());
            Assert.True(ModePanelOpen);

            // Opening the phone list again rescans the folder, which drops the deleted Alpha and
            // adds Delta.
            File.Delete(Path.Combine(Data, "Music", "Alpha.wav"));
            Wav.ClickTrack(Path.Combine(Data, "Music", "Delta.wav"), 2, 1);
            Script.Do("tap PhoneTracksButton");
            Assert.Equal(new[] { "Beta", "Delta", "Gamma" }, Rows);
        }

        [Fact]
        public void TheBundledLibraryListsItsFilesAndAButtonPicksOne()
        {
            Wav.ClickTrack(Path.Combine(Music, "StreamingAssets", "GameMusic", "Cloud 9.wav"), 2, 1);
            Wav.ClickTrack(Path.Combine(Music, "StreamingAssets", "GameMusic", "Sunrise.wav"), 2, 1);
            Start();
            Script.Do("tap BundledLibraryButton");
            var rows = GameObject.Find("Elements").GetComponentsInChildren<LibraryElement>();
            // Bundled titles are shown with a Music Racer prefix, while the picked title is the
            // bare file name.
            Assert.Equal(new[] { "Music Racer - Cloud 9", "Music Racer - Sunrise" }, rows.Select(r => r.GetComponentInChildren<Text>().text));

            Script.Do("tap Elements 2");
            Game.Run(0.1f);
            Assert.Equal("Sunrise", Picked().title);
            AssertPlayable(Picked());
        }

        [Fact]
        public void CloudTracksDownloadInTurnAndAGoldTrackIsBoughtWithCoinsOrAVideoUnlocksOne()
        {
            Wav.ClickTrack(Path.Combine(Music, "Cloud", "DownForTheLongRun.mp3"), 2, 1);
            Wav.ClickTrack(Path.Combine(Music, "Cloud", "GoldenHour.mp3"), 2, 1);
            Start();
            var cloud = CloudMusicLibrary.Instance;
            var rows = ((List<IMenuElement>)Wire.Get(MainMenuUI.Instance, "libraryElements")).Cast<LibraryElement>().ToList();
            GameObject Part(int row, string name) => (GameObject)Wire.Get(rows[row], name);
            // Downloads run in turn: the test waits until the second track is loaded while the
            // third row still shows loading, and the third track is not yet loaded.
            RunUntil(() => cloud.cloudMusicLibrary[1].isLoaded && Part(2, "loadingUI").activeSelf);
            Assert.False(cloud.cloudMusicLibrary[2].isLoaded);
            Assert.True(Part(1, "AdButton").activeSelf);
            Assert.Equal("500", Part(0, "buyBtn").GetComponent<Text>().text);

            // CloudRows 1 is rows[0], GoldenHour, priced at 500 coins. With too few coins, the
            // not-enough panel shows and nothing unlocks; with 600 coins, the purchase leaves 100.
            Script.Do("tap CloudRows 1 Buy");
            Assert.True(((GameObject)Wire.Get(MainMenuUI.Instance, "CodeNotEnough")).activeSelf);
            Assert.False(Part(0, "playUI").activeSelf);
            PlayerStorage.CurrData.coins = 600;
            Script.Do("tap CloudRows 1 Buy");
            Assert.Equal(100, PlayerStorage.CurrData.coins);
            Assert.True(Part(0, "playUI").activeSelf);
            Assert.Contains("GoldenHour", PlayerStorage.CurrData.unlockedCloudMusic);

            // A rewarded video on the second row unlocks it without spending coins.
            Script.Do("tap CloudRows 2 WatchVideo");
            Game.Run(0.1f);
            Assert.True(Part(1, "playUI").activeSelf);

            // Playing a track hides the main menu panel and opens the mode panel.
            Script.Do("tap CloudRows 1 Play");
            Assert.Equal("GoldenHour", Picked().title);
            AssertPlayable(Picked());
            Assert.False(MainMenuUI.Instance.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(ModePanelOpen);
        }

        /// <summary>
        /// Writes a 2-second clip for each track and a JSON array describing them; with no tracks,
        /// the trailing-comma trim leaves an empty array.
        /// </summary>
        void AudiusCatalogue(params (string id, string title, string artist, string genre)[] tracks)
        {
            string catalogue = "[";
            foreach (var (id, title, artist, genre) in tracks)
            {
                Wav.ClickTrack(Path.Combine(Music, "Audius", id + ".wav"), 2, 1);
                catalogue += $"{{\"id\":\"{id}\",\"title\":\"{title}\",\"artist\":\"{artist}\",\"genre\":\"{genre}\",\"duration\":2,\"file\":\"{id}.wav\"}},";
            }
            File.WriteAllText(Path.Combine(Music, "Audius", "catalogue.json"), catalogue.TrimEnd(',') + "]");
        }

        [Fact]
        public void AudiusShowsShortGenrePagesSkipsEmptyGenresAndPlayPicksTheSearchedTrack()
        {
            AudiusCatalogue(("r1", "Stone Road", "The Boulders", "Rock"), ("e1", "Neon", "Synth Rider", "Electronic"), ("e2", "Pulse", "Beat Lab", "Electronic"));
            Start();
            Script.Do("tap AudiusButton");
            // Three tracks fill three of the four chart rows and the fourth stays empty; a
            // 2-second duration shows as 00 : 02.
            RunUntil(() => Shown("TrendArtist2") != "");
            Assert.Equal(new[] { "The Boulders", "Synth Rider", "Beat Lab", "" }, Slots("TrendArtist"));
            Assert.Equal("00 : 02", Shown("TrendTime0"));

            // Stepping right goes to Electronic and then straight back to Rock, so genres with no
            // tracks are skipped; the chosen genre is written to saveGenre.json.
            Script.Do("tap Audius_rightGenre");
            RunUntil(() => Shown("TrendArtist0") == "Synth Rider");
            Assert.Equal(new[] { "Synth Rider", "Beat Lab" }, Slots("TrendArtist").Take(2));
            Assert.Equal("Electronic", Shown("Genre"));
            Script.Do("tap Audius_rightGenre");
            RunUntil(() => Shown("TrendArtist0") == "The Boulders");
            Assert.Equal("Rock", Shown("Genre"));
            Assert.Equal("{\"genre\":4}", File.ReadAllText(Path.Combine(Data, "saveGenre.json")).Trim());

            // The search matches part of a title, so puls finds Pulse; the played track's length
            // comes from the catalogue's 2 seconds as 2000 ms.
            Script.Do("set AudiusSearchField puls");
            Script.Do("tap Audius_searchButton");
            RunUntil(() => Shown("SearchArtist0") == "Beat Lab");
            Script.Do("tap SearchPlay0");
            RunUntil(() => Picked() != null);
            Assert.Equal(("Pulse", "Beat Lab", "2000"), (Picked().title, Picked().artist, Picked().time_ms));
            AssertPlayable(Picked());
            Assert.True(ModePanelOpen);
        }

        [Fact]
        public void AudiusPagesToTheLastTracksAndShowsANewChartOrSearchFromItsFirstTrack()
        {
            // Eight tracks: six Rock tracks titled Song 0 to Song 5, and two Electronic tracks
            // titled Salt Lake and Salt & Pepper, each by Artist plus its number.
            AudiusCatalogue(Enumerable.Range(0, 8).Select(i => ("t" + i, i == 6 ? "Salt Lake" : i == 7 ? "Salt & Pepper" : "Song " + i, "Artist " + i, i < 6 ? "Rock" : "Electronic")).ToArray());
            Start();
            Script.Do("tap AudiusButton");
            RunUntil(() => Shown("TrendArtist3") == "Artist 3");
            Script.Do("tap Audius_right");
            Assert.Equal(new[] { "Artist 4", "Artist 5", "Artist 6", "Artist 7" }, Slots("TrendArtist"));
            // A second step right on the last page stays there, so one step left returns to the
            // first page.
            Script.Do("tap Audius_right");
            Script.Do("tap Audius_left");
            Assert.Equal("Artist 0", Shown("TrendArtist0"));
            Script.Do("tap Audius_right");
            // Changing genre from the second page shows the new chart from its first track, Artist
            // 6, not from the same page.
            Script.Do("tap Audius_rightGenre");
            RunUntil(() => Shown("TrendArtist0") == "Artist 6");
            Assert.Equal("Artist 7", Shown("TrendArtist1"));

            Script.Do("set AudiusSearchField song");
            Script.Do("tap Audius_searchButton");
            RunUntil(() => Shown("SearchArtist3") == "Artist 3");
            // song matches six tracks, so the second search page holds two.
            Script.Do("tap Audius_rightSearch");
            Assert.Equal(new[] { "Artist 4", "Artist 5" }, Slots("SearchArtist").Take(2));
            // A new search restarts at its first result, even with & in the query; only Salt &
            // Pepper, by Artist 7, matches.
            Script.Do("set AudiusSearchField salt & pepper");
            Script.Do("tap Audius_searchButton");
            RunUntil(() => Shown("SearchArtist0") != "Artist 4");
            Assert.Equal("Artist 7", Shown("SearchArtist0"));
        }

        [Fact]
        public void AYouTubeSearchDownloadsAndConvertsTheClickedVideoAndPicksItsAudio()
        {
            Directory.CreateDirectory(Path.Combine(Music, "YouTube"));
            // ffmpeg, found on the path, makes a real 2-second video with a sine tone for v1; v2
            // in the catalogue gets no file.
            var ffmpeg = Process.Start("ffmpeg", $"-loglevel error -f lavfi -i sine=duration=2 -f lavfi -i color=size=640x360:duration=2 -shortest \"{Path.Combine(Music, "YouTube", "v1.mp4")}\"");
            ffmpeg.WaitForExit();
            File.WriteAllText(Path.Combine(Music, "YouTube", "catalogue.json"), "[{\"id\":\"v1\",\"title\":\"Race Mix\",\"duration\":\"0:02\"},{\"id\":\"v2\",\"title\":\"Slow Song\",\"duration\":\"3:00\"}]");
            Start();
            Script.Do("tap YouTubeButton");
            Script.Do("set YouTubeSearchField mix");
            Script.Do("tap SelectYouTubeTrackUI.SubmitSearchRequest");
            RunUntil(() => Cells.Length > 0);
            Assert.Equal(new[] { "Race Mix" }, Cells);

            // Clicking the first cell downloads v1 under Data/YouTube and converts its sound to
            // audioFile.ogg, which becomes the picked track. The YouTube screen then closes and
            // the mode panel opens.
            Script.Do("tap Cells 1");
            RunUntil(() => Picked() != null);
            Assert.StartsWith(Path.Combine(Data, "YouTube"), Path.GetFullPath(Picked().path));
            Assert.EndsWith("v1/audioFile.ogg", Picked().path);
            AssertPlayable(Picked());
            Assert.False(YouTubeUI.Instance.gameObject.activeSelf);
            Assert.True(ModePanelOpen);
        }

        [Fact]
        public void YouTubeListsTheSavedVideosShowsOnePageAtATimeAndAFailedSearchOrDownloadPicksNothing()
        {
            Directory.CreateDirectory(Path.Combine(Music, "YouTube"));
            File.WriteAllText(Path.Combine(Music, "YouTube", "catalogue.json"), "[{\"id\":\"v2\",\"title\":\"Slow Song\",\"duration\":\"3:00\"}]");
            // A folder named [Saved] plus the id, holding Title, Length and ThumbnailUrl files, is
            // listed as a saved video without any search.
            string saved = Path.Combine(Data, "YouTube", "[Saved] v1");
            Directory.CreateDirectory(saved);
            foreach (var (file, text) in new[] { ("Title", "Race Mix"), ("Length", "0:02"), ("ThumbnailUrl", "") })
                File.WriteAllText(Path.Combine(saved, file), text);
            Start();
            PlayerPrefs.SetInt("DeleteOldFav", 1);
            Script.Do("tap YouTubeButton");
            Assert.Equal(new[] { "Race Mix" }, Cells);

            Script.Do("set YouTubeSearchField song");
            Script.Do("tap SelectYouTubeTrackUI.SubmitSearchRequest");
            RunUntil(() => Cells.SequenceEqual(new[] { "Slow Song" }));
            // Only one page is active at a time: after switching to the popular page, the search
            // page cannot be found, since GameObject.Find finds only active objects.
            Script.Do("tap SelectYouTubeTrackUI.ShowPopularPage");
            Assert.Null(GameObject.Find("SearchPage"));
            Assert.NotNull(GameObject.Find("PopularPage"));
            Script.Do("tap SelectYouTubeTrackUI.ShowSearchPage");

            // v2 has no video file, so its download fails; the test waits for either a pick or a
            // Video unavailable log, and requires that nothing was picked.
            Script.Do("tap Cells 1");
            RunUntil(() => Picked() != null || Logs.Any(l => l.Contains("Video unavailable")));
            Assert.Null(Picked());

            // An unparsable catalogue makes the search end with Done. and no cells.
            File.WriteAllText(Path.Combine(Music, "YouTube", "catalogue.json"), "[");
            Script.Do("tap SelectYouTubeTrackUI.SubmitSearchRequest");
            var loading = (Text)Wire.Get(YouTubeUI.Instance, "loadingScreenText");
            RunUntil(() => loading.text == "Done.");
            Assert.Empty(Cells);
        }
    }
}
