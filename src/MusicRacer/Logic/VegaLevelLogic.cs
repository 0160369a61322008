/*
 * Sets up a track level with eight parts: center, four lines, B0, B1 and a background. Init runs
 * the base setup and CreateCurves, then GeneratePoints hands a smoothed, rescaled copy of the
 * amplitudes to SplineBuilder. The spline's high-resolution points, normals and tangents then go
 * to each segment creator, paired with its named mesh creator and the song length. The content
 * generator gets Coords, beatmap and length, content is pre-generated, the character spawns and
 * memory is reclaimed. Each frame the audio time drives all eight creators and two content
 * generator attempts.
 */
using MusicRacer.LevelModules;
using MathUtilsUnity;
using MusicRacer.Characters;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class VegaLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Each segment creator is paired in Init with the mesh creator below that has the same
        /// suffix.
        /// </summary>
        public TrackSegmentCreator trackSegmentCreatorCenter,
            trackSegmentCreatorLine0,
            trackSegmentCreatorLine1,
            trackSegmentCreatorLine2,
            trackSegmentCreatorLine3,
            trackSegmentCreatorB0,
            trackSegmentCreatorB1,
            trackSegmentCreatorBackground;
        /// <summary>
        /// These are passed explicitly to the segment creators, not looked up among children.
        /// </summary>
        public TrackMeshCreator trackMeshCreatorCenter, trackMeshCreatorLine0, trackMeshCreatorLine1, trackMeshCreatorLine2, trackMeshCreatorLine3, trackMeshCreatorB0, trackMeshCreatorB1, trackMeshCreatorBackground;

        public override void Init()
        {
            base.Init();

            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            // All eight receive the same Coords before any segments are pre-generated.
            trackSegmentCreatorCenter.Coords = Coords;
            trackSegmentCreatorLine0.Coords = Coords;
            trackSegmentCreatorLine1.Coords = Coords;
            trackSegmentCreatorLine2.Coords = Coords;
            trackSegmentCreatorLine3.Coords = Coords;
            trackSegmentCreatorB0.Coords = Coords;
            trackSegmentCreatorB1.Coords = Coords;
            trackSegmentCreatorBackground.Coords = Coords;
            // These are read after GeneratePoints has filled SplineBuilder; the same three arrays
            // go to all eight creators.
            Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
            Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();

            // The pairing follows the suffixes, so passing a different mesh creator here would
            // build that part with another part's mesh creator.
            trackSegmentCreatorCenter.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorCenter, trackLengthInSec);
            trackSegmentCreatorLine0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine0, trackLengthInSec);
            trackSegmentCreatorLine1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine1, trackLengthInSec);
            trackSegmentCreatorLine2.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine2, trackLengthInSec);
            trackSegmentCreatorLine3.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine3, trackLengthInSec);
            trackSegmentCreatorB0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorB0, trackLengthInSec);
            trackSegmentCreatorB1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorB1, trackLengthInSec);
            trackSegmentCreatorBackground.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorBackground, trackLengthInSec);

            //Content
            ContentManager.audioTrackInfo = State.trackInfo;

            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;

            // This runs only after ContentManager, Coords, BeatMap and TrackLengthInSec are set
            // just above.
            ContentGenerator.PreGenerateContent();

            SpawnCharacter();

            Resources.UnloadUnusedAssets();
            // A forced collection of all generations right after unloading unused assets reclaims
            // memory left by the setup before play begins.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }
        protected override void Update()
        {
            base.Update();
            float time_sec = AudioPlayerObj.Time_sec;
            trackSegmentCreatorCenter.TryCreateNext(time_sec);
            trackSegmentCreatorLine0.TryCreateNext(time_sec);
            trackSegmentCreatorLine1.TryCreateNext(time_sec);
            trackSegmentCreatorLine2.TryCreateNext(time_sec);
            trackSegmentCreatorLine3.TryCreateNext(time_sec);
            trackSegmentCreatorB0.TryCreateNext(time_sec);
            trackSegmentCreatorB1.TryCreateNext(time_sec);
            trackSegmentCreatorBackground.TryCreateNext(time_sec);
            // Two calls with the same time give the content generator two chances to advance per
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
            // The smoothed peak becomes 1.5 times the raw peak, but at most 1. For example, 0.6
            // raw and 0.2 smoothed give mul = 4.5, under the cap of 5, so the peak is 0.9. With
            // 0.8 raw, mul = 6 is capped to 5, so the peak is 1.
            float mul = amp_max / amp_max_smooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

            // Create curves
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }

    }
}
