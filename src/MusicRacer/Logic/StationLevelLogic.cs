/*
 * Sets up a track level with five parts: a center part plus segL0, segL1, segD0 and segD1. After
 * the base setup and CreateCurves, a smoothed copy of the amplitudes is scaled and handed to
 * SplineBuilder. Its high-resolution points, normals and tangents then pre-generate each segment
 * creator's segments for the song length. The content generator receives the track info, Coords,
 * beatmap and length before pre-generating content, and the character spawns last. Each frame the
 * audio time drives the segment creators and two content generator attempts.
 */
using MusicRacer.LevelModules;
using SoundUtils;
using MusicRacer.Characters;
using Cinemachine;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class StationLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Each finds its TrackMeshCreator among its own children at Init and shares Coords and the
        /// spline arrays with the others.
        /// </summary>
        public TrackSegmentCreator segCenter, segL0, segL1, segD0, segD1;

        public override void Init()
        {
            base.Init();

            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            segCenter.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            segD0.Coords = Coords;
            segD1.Coords = Coords;

            // These are read only after GeneratePoints has filled SplineBuilder; the same three
            // arrays go to every segment creator.
            Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
            Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();

            segCenter.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segD0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segD0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segD1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segD1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;
            ContentGenerator.PreGenerateContent();

            SpawnCharacter();

            Resources.UnloadUnusedAssets();
            // Unloading unused assets and forcing a full collection reclaims memory left by the
            // generation steps before play starts.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }
        protected override void Update()
        {
            base.Update();
            float time_sec = AudioPlayerObj.Time_sec;
            segCenter.TryCreateNext(time_sec);
            segL0.TryCreateNext(time_sec);
            segL1.TryCreateNext(time_sec);
            segD0.TryCreateNext(time_sec);
            segD1.TryCreateNext(time_sec);
            // Two calls with the same time give the content generator two chances to advance each
            // frame.
            ContentGenerator.TryCreateNext(time_sec);
            ContentGenerator.TryCreateNext(time_sec);
        }
        // Create track points
        private void GeneratePoints()
        {
            // Copy and smooth and adjust amplitudes
            amplitudesSmooth = (float[])amplitudes.Clone();
            float amp_max = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 400);
            float amp_max_smooth = Mathf.Max(amplitudesSmooth);
            // The smoothed peak ends at 1.5 times the raw peak, capped at 1. For example, 0.5 raw
            // and 0.25 smoothed give mul = 3, under the cap of 4, so the peak is 0.75. With 0.9
            // raw and 0.3 smoothed, mul = 4.5 is capped to 3.33, so the peak is 1.
            float mul = amp_max / amp_max_smooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

            // Create curves
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }


    }
}
