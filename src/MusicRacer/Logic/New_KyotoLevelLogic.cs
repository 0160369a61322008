/*
 * Builds a level with center, left, right and two more segment strips, all from the
 * high-resolution spline arrays, smoothing the amplitudes with width 500. It pre-generates content
 * and spawns the racer. Each frame it advances the five strips by the audio time and calls the
 * content generator twice. It catches no exceptions itself; only base.Init and base.Update catch
 * ArgumentException.
 */
using MusicRacer.LevelModules;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class New_KyotoLevelLogic : MusicalLevelLogic
    {
        public TrackSegmentCreator segCenter;
        public TrackSegmentCreator segLeft;
        public TrackSegmentCreator segRight;
        public TrackSegmentCreator segL0;
        public TrackSegmentCreator segL1;
        public override void Init()
        {
            // base.Init must run first, because it creates Coords, assigns SplineBuilder and loads
            // the sound that CreateCurves analyses.
            base.Init();
            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;
            var points = SplineBuilder.Points_hires.ToArray();
            var normals = SplineBuilder.Normals_hires.ToArray();
            var tangents = SplineBuilder.Tangents_hires.ToArray();
            var points_low = SplineBuilder.Points;
            var normals_low = SplineBuilder.Normals;
            var tangents_low = SplineBuilder.Tangents;

            // Every strip shares the same Coords and spline arrays, and each takes its own child
            // TrackMeshCreator.
            segCenter.Coords = Coords;
            segLeft.Coords = Coords;
            segRight.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;

            segCenter.PreGenerateSegments(points, normals, tangents, segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segLeft.PreGenerateSegments(points, normals, tangents, segLeft.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segRight.PreGenerateSegments(points, normals, tangents, segRight.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(points, normals, tangents, segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(points, normals, tangents, segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            ContentManager.audioTrackInfo = this.State.trackInfo;
            this.ContentGenerator.ContentManager = this.ContentManager;
            this.ContentGenerator.Coords = Coords;
            // The beatmap comes from CreateCurves, and the generator's fields are all set before
            // PreGenerateContent.
            this.ContentGenerator.BeatMap = this.beatmap;
            this.ContentGenerator.TrackLengthInSec = trackLengthInSec;
            this.ContentGenerator.PreGenerateContent();

            // The character comes after content setup, since SpawnCharacter wires it to
            // ContentManager, Coords and SplineBuilder.
            SpawnCharacter();
            // After setup, unused assets are unloaded and one full collection is requested.
            Resources.UnloadUnusedAssets();
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Optimized);
        }

        protected override void Update()
        {
            base.Update();
            float time_sec = this.AudioPlayerObj.Time_sec;
            segCenter.TryCreateNext(time_sec);
            segLeft.TryCreateNext(time_sec);
            segRight.TryCreateNext(time_sec);
            segL0.TryCreateNext(time_sec);
            segL1.TryCreateNext(time_sec);
            this.ContentGenerator.TryCreateNext(time_sec);
            this.ContentGenerator.TryCreateNext(time_sec);
        }
        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxRealAmplitude = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 500);
            float maxSmoothedAmplitude = Mathf.Max(amplitudesSmooth);

            // For example, a raw peak of 0.8 and a smoothed peak of 0.25 give 3.2 × 1.5 = 4.8.
            // That is clamped to 1/0.25 = 4, so the smoothed peak becomes 1.0.
            float scale = maxRealAmplitude / maxSmoothedAmplitude;
            scale *= 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(scale, 0f, 1f / maxSmoothedAmplitude));
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
