/*
 * Whole-game race tests build a synthetic track with Track, boot the game and race it, then check
 * the audio clock, the judge's scoring, the content generator and the spline road. SpacedBeats
 * repeats the generator's crystal spacing rule over its beat map to get the expected crystal
 * count. Content instantiates the level's own crystal or pillar prefab, so the judge can be fed
 * hits directly without steering the car.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MusicRacer.Host;
using MusicRacer.LevelModules;
using MusicRacer.LevelModules.LevelContents;
using MusicRacer.Logic;
using MusicRacer.Managers;
using SoundUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MusicRacer.Tests
{
    public class RaceTests : GameTest
    {
        /// <summary>
        /// Read from the singleton on every use, so it follows a restart or a new race.
        /// </summary>
        MusicalLevelLogic Logic => MusicalLevelLogic.instance;

        /// <summary>
        /// A tone whose loudness swells and fades every 8 s, with a click every half second or as asked.
        /// </summary>
        string Track(float seconds, double clickEvery = 0.5)
        {
            // One 16-bit sample per Wav.Rate tick; the fixed seed makes the click noise the same
            // on every run.
            var samples = new short[(int)(seconds * Wav.Rate)];
            var random = new System.Random(1);
            for (int i = 0; i < samples.Length; i++)
            {
                double t = (double)i / Wav.Rate;
                // The envelope swings between 0.2 and 0.5 over 8 s: at t = 2 the sine is 1, giving
                // 0.5, and at t = 4 it is 0, giving 0.35.
                double envelope = 0.2 + 0.3 * (0.5 + 0.5 * Math.Sin(2 * Math.PI * t / 8));
                // Each click is a noise burst in the first 1/30 s of every clickEvery period,
                // fading linearly from 0.6 to nothing.
                double click = (t % clickEvery) < 1 / 30.0 ? (random.NextDouble() * 2 - 1) * 0.6 * (1 - (t % clickEvery) * 30) : 0;
                // A 220 Hz tone at 0.3 of the envelope plus the click, clamped to [-1, 1] so the
                // short cannot overflow.
                samples[i] = (short)(32767 * Math.Clamp(envelope * 0.3 * Math.Sin(2 * Math.PI * 220 * t) + click, -1, 1));
            }
            // What Wav.Write returns is passed to StartRace as the track.
            return Wav.Write(Path.Combine(Data, "track.wav"), samples);
        }

        [Fact]
        public void CarRidesTheRoadInTimeAndScoresTheCrystalsOnItsLane()
        {
            Boot();
            StartRace("Vega", "LevelMode_Standard", Track(12));
            var player = Logic.AudioPlayerObj;
            var judge = Logic.Judge;

            Game.Run(3);
            // Three seconds in, the countdown shows 2.
            Assert.Equal("2", UnityEngine.Object.FindObjectOfType<Countdown_ruler>().GetComponentInChildren<UnityEngine.UI.Text>().text);
            Game.Run(4.5f);
            // The smoothed song time as a share of its length, the same parameter the spline is
            // sampled with.
            double t = player.Time_sec_smooth / player.Length_sec;
            // After 7.5 s of race, the song is about 3 s in, so it started some 4 s after the
            // race.
            Assert.InRange(player.Time_sec, 2.8f, 3.6f);
            // The car sits within 3 units of the road point for the current song time.
            Assert.True(((Vector3)(Logic.Character.CoordsGoComponent.PosInCoords - Logic.SplineBuilder.GetPoint(t))).magnitude < 3f);
            // Road segments have already been built more than 100 units ahead of the car.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TrackSegment>(), s => s.CoordsGoComponent.PosInCoords.z > Logic.Character.CoordsGoComponent.PosInCoords.z + 100);
            int met = 0;
            for (int frame = 0; frame < 60 * 8; frame++)
            {
                // Counters are taken before each frame, so each gain can be tied to that frame's
                // crystal hits.
                int count = judge.CrystalsCount, scores = judge.Scores, combo = judge.Combo;
                Game.Run(Engine.FrameStep);
                if (judge.CrystalsCount > count && judge.Combo > combo)
                {
                    // In a frame where crystals and combo both rose, the score rose by 2 per
                    // crystal.
                    Assert.Equal(scores + 2 * (judge.CrystalsCount - count), judge.Scores);
                    met++;
                }
            }
            Assert.True(met >= 3);
            // By now the 12 s song has ended and the judge is in its outro.
            Assert.True(judge.IsOutro());

            Logic.Restart();
            Game.Run(1);
            // A restart resets the song clock and the score; 6 s later the song is about 2 s in,
            // the same countdown delay as the first start.
            Assert.Equal(0, Logic.AudioPlayerObj.Time_sec);
            Assert.Equal(0, Logic.Judge.Scores);
            Game.Run(5);
            Assert.InRange(Logic.AudioPlayerObj.Time_sec, 1.5f, 2.5f);
        }

        [Fact]
        public void EveryLevelBuildsAndRacesWithoutErrorsThenReturnsToTheMenu()
        {
            Boot();
            string track = Track(10);
            foreach (string level in Scenes.Levels)
            {
                // Each level starts from the menu after 2.5 s there, and the log is cleared so any
                // error found belongs to that level.
                Game.Run(2.5f);
                Logs.Clear();
                StartRace(level, "LevelMode_Standard", track);
                Game.Run(8);
                Assert.Equal(level, Logic.State.sceneName);
                Assert.True(Logic.AudioPlayerObj.Time_sec > 3, level);
                Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<TrackSegment>());
                Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<LevelContentObj>());
                // Errors and exceptions fail the level, except those that mention Cloud Music.
                Assert.DoesNotContain(Logs, l => (l.StartsWith("Error") || l.StartsWith("Exception")) && !l.Contains("Cloud Music"));
                Logic.GoToMenu();
                Game.Run(0.5f);
                Assert.NotNull(StartMenuLogic.Instance);
            }
        }

        [Fact]
        public void ModesDecideWhatCrystalsAndPillarsCostAndWhenTheRaceEnds()
        {
            Boot();
            string track = Track(10);
            StartRace("Vega", "LevelMode_Standard", track);
            var crystal = Content<Crystal>();
            var pillar = Content<Pillar>();
            var judge = Logic.Judge;
            // In Standard mode each crystal adds 2 to score and combo, so six give 12 each.
            for (int i = 0; i < 6; i++)
                judge.OnDetected(crystal);
            Assert.Equal(12, judge.Scores);
            Assert.Equal(12, judge.Combo);
            // A pillar in Standard zeroes score and combo and marks a crash, but the race does not
            // end.
            judge.OnDetected(pillar);
            Assert.Equal(0, judge.Scores);
            Assert.Equal(0, judge.Combo);
            Assert.True(judge.IsCrash);
            Assert.False(judge.IsOutro());

            Logic.GoToMenu();
            Game.Run(0.5f);
            StartRace("Vega", "LevelMode_Hard", track);
            judge = Logic.Judge;
            judge.OnDetected(crystal);
            // In Hard mode the pillar ends the race at once and keeps the 2 points scored.
            judge.OnDetected(pillar);
            Assert.Equal(2, judge.Scores);
            Assert.True(judge.IsOutro());

            foreach (string mode in new[] { "LevelMode_Free", "LevelMode_Cinematic" })
            {
                Logic.GoToMenu();
                Game.Run(0.5f);
                StartRace("Vega", mode, track);
                judge = Logic.Judge;
                // In Free and Cinematic modes crystals score nothing, and a pillar neither ends
                // the race nor makes it unclean.
                judge.OnDetected(crystal);
                judge.OnDetected(pillar);
                Assert.Equal(0, judge.Scores);
                Assert.True(judge.IsClearRace);
                Assert.False(judge.IsOutro());
            }
            // This reads the last mode raced, Cinematic, which placed no crystals.
            Assert.Equal(0, Logic.ContentGenerator.MaxCrystalsCount);
        }

        [Fact]
        public void StarsFollowTheShareOfCrystalsAndAnUncleanRaceCapsThemAtTwo()
        {
            Boot();
            StartRace("Vega", "LevelMode_Standard", Track(10));
            var judge = Logic.Judge;
            var crystal = Content<Crystal>();
            int max = Logic.ContentGenerator.MaxCrystalsCount;
            Assert.True(max >= 10);
            int[] stars = new int[max + 1];
            for (int i = 0; i <= max; i++)
            {
                // stars[i] holds the stars after i crystals, from none up to every crystal the
                // level placed.
                stars[i] = judge.GetStarsCount();
                judge.OnDetected(crystal);
            }
            float[] shares = { 0.3f, 0.6f, 0.8f };
            for (int n = 1; n <= 3; n++)
                Assert.InRange((double)Array.IndexOf(stars, n) / max, shares[n - 1] - 1e-6, shares[n - 1] + 1.0 / max);
            Assert.Equal(3, stars[max]);

            // Without a clean race the stars are capped at 2, even after every crystal.
            judge.IsClearRace = false;
            Assert.Equal(2, judge.GetStarsCount());
        }

        [Fact]
        public void GeneratorsPlaceACrystalPerSpacedBeatOneLaneApart()
        {
            Boot();
            StartRace("Vega", "LevelMode_Standard", Track(10));
            var generator = Logic.ContentGenerator;
            float len = generator.TrackLengthInSec;
            // 0.2 s is the gap this level is expected to keep between crystals.
            int expected = SpacedBeats(generator, 0.2f);
            Assert.Equal(expected, generator.MaxCrystalsCount);

            var builder = Logic.SplineBuilder;
            var lanes = new List<(double t, int lane)>();
            var seen = new HashSet<Crystal>();
            for (int frame = 0; frame < 60 * 14; frame++)
            {
                Game.Run(Engine.FrameStep);
                // A crystal that appears this frame is matched to the road point 2 s ahead of the
                // song.
                double t = (Logic.AudioPlayerObj.Time_sec + 2) / len;
                foreach (var c in UnityEngine.Object.FindObjectsOfType<Crystal>())
                {
                    if (seen.Add(c))
                    {
                        Vector3 side = c.CoordsGoComponent.PosInCoords - builder.GetPoint(t);
                        // The offset from the road is projected on the builder's tangent, divided
                        // by the 14-unit lane width and rounded.
                        lanes.Add((t, (int)Math.Round(Vector3.Dot(side, builder.GetTangent(t)) / 14)));
                    }
                }
            }
            // Every crystal the generator counted was seen, each only once.
            Assert.Equal(expected, seen.Count);
            var ordered = lanes.OrderBy(l => l.t).Select(l => l.lane).ToArray();
            Assert.All(ordered, lane => Assert.InRange(lane, -1, 1));
            // Taken in road order, neighbouring crystals are at most one lane apart.
            for (int i = 1; i < ordered.Length; i++)
                Assert.InRange(ordered[i] - ordered[i - 1], -1, 1);
        }

        [Fact]
        public void BeatsCloserThanTheGapStillGetACrystalOnceTheGapHasPassedSinceTheLast()
        {
            Boot();
            // Clicks every 0.1 s come closer together than the gap, so only some of them may get a
            // crystal.
            string track = Track(10, 0.1);
            foreach (string level in Scenes.Levels)
            {
                Game.Run(2.5f);
                StartRace(level, "LevelMode_Standard", track);
                var generator = Logic.ContentGenerator;
                // New_Kyoto keeps a 0.15 s gap; every other level keeps 0.2 s.
                Assert.Equal(SpacedBeats(generator, level == "New_Kyoto" ? 0.15f : 0.2f), generator.MaxCrystalsCount);
                // There is no wait after leaving; the next pass starts with its own 2.5 s run.
                Logic.GoToMenu();
            }
        }

        [Fact]
        public void ALightlySmoothedRoadKeepsItsHeightToItsEnd()
        {
            Boot();
            StartRace("Retro_2", "LevelMode_Standard", Track(10));
            var points = Logic.SplineBuilder.Points;
            // The last point's height stays within half to double the height of the one before it.
            Assert.InRange(points[^1].y, points[^2].y / 2, points[^2].y * 2);
        }

        [Fact]
        public void ALevelOpenInDevModeInitsOnceOnEachLoad()
        {
            Boot();
            // The level state is instantiated so the asset itself is not changed.
            var state = UnityEngine.Object.Instantiate(Scenes.LevelStates["Vega"]);
            state.devMode = true;
            state.character_prefab = Scenes.Cars[0];
            state.trackInfo = new AudioTrackInfo(Track(10), "Title", "Artist", "0");
            // The scene is loaded directly, as if opened in the editor, and the state machine is
            // handed the dev-mode state.
            SceneManager.LoadScene("Vega", LoadSceneMode.Additive);
            MainManager.MainStateMachine.State = state;
            Game.Run(1);
            Logic.Restart();
            Game.Run(1);
            // One load and one restart must log exactly two inits, so neither path inits twice.
            Assert.Equal(2, Logs.Count(l => l == "Begin Level Init"));
        }

        /// <summary>
        /// The beats outside the dead zones that come more than gap seconds after the last one that got a crystal.
        /// </summary>
        static int SpacedBeats(LevelContentGeneratorBase generator, float gap)
        {
            float[] beats = generator.BeatMap;
            float len = generator.TrackLengthInSec, last = 0;
            int count = 0;
            for (int i = 0; i < beats.Length; i++)
            {
                // Beat indices are spread evenly over the track: index 0 is at 0 s and the last
                // index is at the full length.
                float t_sec = (float)i / (beats.Length - 1) * len;
                // A beat counts if it lies inside both dead zones, is positive and comes more than
                // gap after the last counted one. If the dead zone ends before 1.0, a gap of 0.2
                // over beats at 1.0, 1.1, 1.25 and 1.5 counts 1.0, 1.25 and 1.5.
                if (t_sec > generator.DeadZone && t_sec < len - generator.DeadZone && beats[i] > 0 && t_sec - last > gap)
                {
                    count++;
                    last = t_sec;
                }
            }
            return count;
        }

        /// <summary>
        /// A crystal or pillar of the running level, placed in its coordinates.
        /// </summary>
        T Content<T>() where T : LevelContentObj
        {
            // The prefab field is chosen by type: Crystal gets the crystal prefab, every other
            // type the pillar prefab.
            var obj = UnityEngine.Object.Instantiate((T)Wire.Get(Logic.ContentGenerator, typeof(T) == typeof(Crystal) ? "crystal_prefab" : "pillar_prefab"));
            // The object is given the level's coordinates, so it is placed in the running race.
            obj.CoordsGoComponent.Coords = Logic.Coords;
            return obj;
        }
    }
}
