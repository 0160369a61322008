/*
 * Unit tests that need no booted game check the action timeline's order, the coordinate system's
 * origin shift and the road seed.
 */
using System.Collections.Generic;
using System.Linq;
using ActionTimelines;
using CoordinatesAnchor;
using MathUtilsUnity;
using MusicRacer.LevelModules;
using UnityEngine;
using Xunit;

namespace MusicRacer.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TimelineRunsOnlyTheEarliestDueActionPerCall()
        {
            var timeline = new ActionTimeline();
            var ran = new List<string>();
            timeline.Add(() => ran.Add("c"), 3f);
            timeline.Add(() => { ran.Add("a"); timeline.Add(() => ran.Add("added"), 0.5f); }, 1f);
            timeline.Add(() => ran.Add("b"), 2f);
            timeline.Add(() => ran.Add("b2"), 2f);

            // At 2.5 only the action due at 1 runs per call; the action it adds, due at 0.5, runs
            // before b.
            Assert.True(timeline.TryInvokeNext(2.5f));
            Assert.Equal(new[] { "a" }, ran);
            while (timeline.TryInvokeNext(2.5f)) { }
            // The two actions due at 2 run in the order they were added, and c at 3 is not yet
            // due.
            Assert.Equal(new[] { "a", "added", "b", "b2" }, ran);
        }

        [Fact]
        public void OriginShiftsByWholeUnitsOnUsedAxesOnlyPastTheThreshold()
        {
            var observer = new GameObject("observer").transform;
            // The threshold is 3000, and only the x and z axes are shifted.
            var coords = new CoordsSystem(3000, true, false, true) { Observer = observer };
            int shifts = 0;
            coords.OnCoordsTranslated += () => shifts++;

            observer.position = new Vector3(2000, 5000, 0);
            coords.CheckObserverPos();
            // An observer at x 2000 is under the threshold, so nothing shifts.
            Assert.Equal(0, shifts);

            observer.position = new Vector3(3500.7f, 5000, 0);
            coords.CheckObserverPos();
            Assert.Equal(1, shifts);
            // Past the threshold the offset moves x by the whole units -3500, dropping the 0.7.
            // The y of 5000 is ignored because that axis is not shifted.
            Assert.Equal((-3500d, 0d, 0d), (coords.Offset.x, coords.Offset.y, coords.Offset.z));
            Assert.Equal(new Vector3(0, 0, 0), coords.CoordsPosToScene(new Vector3d(3500, 0, 0)));
        }

        [Fact]
        public void TheRoadSeedIsOneForATrackAndDiffersBetweenTracks()
        {
            int Seed(float[] amplitudes)
            {
                var builder = new GameObject("road").AddComponent<OffsettedSplineBuilder>();
                builder.GeneratePoints(amplitudes);
                return builder.GetSeed();
            }
            var track = Enumerable.Range(0, 1500).Select(i => 0.5f + 0.4f * System.MathF.Sin(i * 0.03f)).ToArray();
            // The second track differs only by 0.01 at sample 1000.
            var other = track.Select((a, i) => i == 1000 ? a + 0.01f : a).ToArray();

            // A copied array gives the same seed, while the one changed sample gives a different
            // one.
            Assert.Equal(Seed(track), Seed(track.ToArray()));
            Assert.NotEqual(Seed(track), Seed(other));
        }
    }
}
