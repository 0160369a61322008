/*
 * Sets up the Distant Lands level, following the same path as the other level logics shown. Init
 * smooths the amplitude curve and rescales it into the spline, gives five segment creators the
 * shared Coords and the spline's high-resolution arrays, then fills the content generator with
 * Coords, beat map and song length and pre-plans content. Each frame, Update polls the creators
 * and then the content generator twice using the audio playback time. GeneratePoints has to run
 * before the spline arrays are read.
 */
using MathUtilsUnity;
using MusicRacer.LevelModules;
using MusicRacer.Managers;
using System.Linq;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class DistantLandsLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Left, centre and right track plus two further layers; each uses the TrackMeshCreator
        /// found among its own children.
        /// </summary>
        public TrackSegmentCreator segLeft;
        public TrackSegmentCreator segCenter;
        public TrackSegmentCreator segRight;
        public TrackSegmentCreator segL0;
        public TrackSegmentCreator segL1;

        public override void Init()
        {
            base.Init();
            CreateCurves();
            // Fills SplineBuilder, so it has to come before the hires arrays below are read.
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            segLeft.Coords = Coords;
            segCenter.Coords = Coords;
            segRight.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            // These ToArray copies are shared by all five creators.
            Vector3d[] pts = SplineBuilder.Points_hires.ToArray();
            Vector3d[] nrms = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tngs = SplineBuilder.Tangents_hires.ToArray();
            segLeft.PreGenerateSegments(pts, nrms, tngs,
                segLeft.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segCenter.PreGenerateSegments(pts, nrms, tngs,
                segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segRight.PreGenerateSegments(pts, nrms, tngs,
                segRight.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(pts, nrms, tngs,
                segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(pts, nrms, tngs,
                segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            // Every content setting is assigned before PreGenerateContent, which relies on them.
            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;

            ContentGenerator.PreGenerateContent();
            SpawnCharacter();
            Resources.UnloadUnusedAssets();
            // Runs once, after loading, as a forced full blocking collection of every generation.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }

        protected override void Update()
        {
            base.Update();
            // Audio playback time is the single clock for building segments and content.
            float currTrackTurnSec = AudioPlayerObj.Time_sec;
            segLeft.TryCreateNext(currTrackTurnSec);
            segCenter.TryCreateNext(currTrackTurnSec);
            segRight.TryCreateNext(currTrackTurnSec);
            segL0.TryCreateNext(currTrackTurnSec);
            segL1.TryCreateNext(currTrackTurnSec);
            // Two content polls per frame.
            ContentGenerator.TryCreateNext(currTrackTurnSec);
            ContentGenerator.TryCreateNext(currTrackTurnSec);
        }

        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxAmp = Mathf.Max(amplitudes);
            // Uses a smoothing parameter of 200 before rescaling.
            ArrayUtils.GaussSmooth(amplitudesSmooth, 200);
            float maxAmpSmooth = Mathf.Max(amplitudesSmooth);
            // The smoothed peak becomes the smaller of 1.5 times the raw peak and 1. Example: raw
            // peak 0.5, smoothed 0.25 gives 3.0, capped at 4, so the new peak is 0.75.
            float coeff = maxAmp / maxAmpSmooth * 1.5f; 
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(coeff, 0, 1f / maxAmpSmooth));

            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
