/*
 * Builds a level whose five segment strips all use the high-resolution spline arrays, smoothing
 * the amplitudes with width 300. It pre-generates content and spawns the racer. Each frame it
 * advances all five strips by the audio time and then calls the content generator four times. It
 * has no try/catch of its own, so ArgumentException is caught only inside base.Init and
 * base.Update.
 */
using MusicRacer.LevelModules;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class Legacy_2LevelLogic : MusicalLevelLogic
    {
        public TrackSegmentCreator segCenter;
        public TrackSegmentCreator segL0;
        public TrackSegmentCreator segL1;
        public TrackSegmentCreator segL2;
        public TrackSegmentCreator segL3;

        public override void Init()
        {
            // base.Init must run first, because it creates Coords, assigns SplineBuilder and loads
            // the sound that CreateCurves analyses.
            base.Init();
            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;
            // ToArray builds new arrays, so every strip reads the same copy of the spline.
            var points = SplineBuilder.Points_hires.ToArray();
            var normals = SplineBuilder.Normals_hires.ToArray();
            var tangents = SplineBuilder.Tangents_hires.ToArray();
            var points_low = SplineBuilder.Points;
            var normals_low = SplineBuilder.Normals;
            var tangents_low = SplineBuilder.Tangents;

            // Every strip gets Coords before any of them pre-generates segments.
            segCenter.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            segL2.Coords = Coords;
            segL3.Coords = Coords;

            segCenter.PreGenerateSegments(points, normals, tangents, segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(points, normals, tangents, segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(points, normals, tangents, segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL2.PreGenerateSegments(points, normals, tangents, segL2.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL3.PreGenerateSegments(points, normals, tangents, segL3.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            ContentManager.audioTrackInfo = this.State.trackInfo;
            this.ContentGenerator.ContentManager = this.ContentManager;
            this.ContentGenerator.Coords = Coords;
            this.ContentGenerator.BeatMap = this.beatmap;
            // The beatmap comes from CreateCurves, and PreGenerateContent runs only after these
            // fields are set.
            this.ContentGenerator.TrackLengthInSec = trackLengthInSec;
            this.ContentGenerator.PreGenerateContent();

            // The character is spawned after ContentManager, Coords and SplineBuilder are ready,
            // because SpawnCharacter hands all three to it.
            SpawnCharacter();
            Resources.UnloadUnusedAssets();
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Optimized);
        }

        protected override void Update()
        {
            base.Update();
            float time_sec = this.AudioPlayerObj.Time_sec;
            segCenter.TryCreateNext(time_sec);
            segL0.TryCreateNext(time_sec);
            segL1.TryCreateNext(time_sec);
            segL2.TryCreateNext(time_sec);
            segL3.TryCreateNext(time_sec);
            // Four calls per frame with the same time value, where the other layouts make two.
            for (int i = 0; i < 4; i++)
            {
                this.ContentGenerator.TryCreateNext(time_sec);
            }
        }
        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxRealAmplitude = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 300);
            float maxSmoothedAmplitude = Mathf.Max(amplitudesSmooth);

            // For example, a raw peak of 0.6 and a smoothed peak of 0.5 give 1.2 × 1.5 = 1.8. That
            // is below the limit of 1/0.5 = 2, so the peak becomes 0.9.
            float scale = maxRealAmplitude / maxSmoothedAmplitude;
            scale *= 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(scale, 0f, 1f / maxSmoothedAmplitude));
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
