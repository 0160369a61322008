/*
 * Builds the Celestial level's track and content from the analysed music, then streams them in
 * while the song plays. Init smooths and rescales the amplitude curve into the spline, has five
 * segment creators pre-plan segments over the spline's high-resolution arrays, and pre-plans
 * content from the beat map. Update then reads the audio playback time each frame and asks every
 * creator and the content generator to build whatever that time has reached. Init must complete
 * before Update does useful work, since it gives every creator its Coords and point data.
 */
using System.Linq;
using MathUtilsUnity;
using MusicRacer.LevelModules;
using MusicRacer.Managers;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class CelestialLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Five creators, each fed the same spline arrays and Coords; each builds meshes with the
        /// TrackMeshCreator found among its own children.
        /// </summary>
        public TrackSegmentCreator segCenter;
        public TrackSegmentCreator segL0;
        public TrackSegmentCreator segL1;
        public TrackSegmentCreator segL2;
        public TrackSegmentCreator segL3;

        public override void Init()
        {
            // CreateCurves and GeneratePoints must run before the SplineBuilder arrays below are
            // read, because GeneratePoints is what fills the spline with points.
            base.Init();
            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;
            // ToArray gives each hires sequence a fresh array, which is then shared by all five
            // creators.
            Vector3d[] pts = SplineBuilder.Points_hires.ToArray();
            Vector3d[] nrms = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tngs = SplineBuilder.Tangents_hires.ToArray();
            Vector3d[] pts_low = SplineBuilder.Points; 
            Vector3d[] nrms_low = SplineBuilder.Normals;
            Vector3d[] tngs_low = SplineBuilder.Tangents;

            segCenter.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            segL2.Coords = Coords;
            segL3.Coords = Coords;
            segCenter.PreGenerateSegments(pts, nrms, tngs,
                segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(pts, nrms, tngs,
                segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(pts, nrms, tngs,
                segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL2.PreGenerateSegments(pts, nrms, tngs,
                segL2.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL3.PreGenerateSegments(pts, nrms, tngs,
                segL3.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            // The content manager and generator are wired to the same Coords, beat map and song
            // length as the track, so content lines up with the segments.
            ContentManager.audioTrackInfo = State.trackInfo;

            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;

            ContentGenerator.PreGenerateContent();
            SpawnCharacter();
            // Runs once all pre-generation is finished, unloading unreferenced assets and forcing
            // a full blocking collection of every generation before play starts.
            Resources.UnloadUnusedAssets();
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }

        protected override void Update()
        {
            base.Update();
            // The audio playback position is the only clock here; segments and content appear as
            // the song reaches them, not by frame time.
            float currTrackTurnSec = AudioPlayerObj.Time_sec;
            segCenter.TryCreateNext(currTrackTurnSec);
            segL0.TryCreateNext(currTrackTurnSec);
            segL1.TryCreateNext(currTrackTurnSec);
            segL2.TryCreateNext(currTrackTurnSec);
            segL3.TryCreateNext(currTrackTurnSec);
            // The content generator is polled four times per frame here; the other level logics
            // shown poll it twice.
            for (int i = 0; i < 4; i++)
                ContentGenerator.TryCreateNext(currTrackTurnSec);
        }

        private void GeneratePoints()
        {
            // Smoothing works on a clone so the raw amplitudes keep their original peak, which is
            // needed below for the scale factor.
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxAmp = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 300);
            float maxAmpSmooth = Mathf.Max(amplitudesSmooth);
            // The scale is 1.5 times the raw peak over the smoothed peak, capped at 1 over the
            // smoothed peak, so the smoothed curve ends up peaking at the smaller of 1.5 times the
            // raw peak and 1. Example: raw peak 0.8, smoothed peak 0.4 gives 3.0, capped to 2.5,
            // so the new peak is 1.0; raw 0.4, smoothed 0.3 gives 2.0, so the new peak is 0.6.
            float coeff = maxAmp / maxAmpSmooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(coeff, 0, 1f / maxAmpSmooth));

            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
