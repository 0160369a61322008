/*
 * Sets up a track level with five parts from the loaded song, like the other level logics but with
 * very light amplitude smoothing. Init runs the base setup and CreateCurves. GeneratePoints then
 * passes the scaled, smoothed amplitudes to SplineBuilder. The resulting high-resolution points,
 * normals and tangents go to each segment creator with its named mesh creator and the song length.
 * The content generator then receives Coords, beatmap and length, pre-generates content, and the
 * character spawns. Each frame the audio time is pushed to all segment creators and twice to the
 * content generator.
 */
using MusicRacer.LevelModules;
using MathUtilsUnity;
using MusicRacer.Characters;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class Retro_2LevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Paired one-to-one by suffix with the segment creators below; Init passes each explicitly
        /// to its partner.
        /// </summary>
        public TrackMeshCreator trackMeshCreatorLeft, trackMeshCreatorCenter, trackMeshCreatorRight, trackMeshCreatorLine0, trackMeshCreatorLine1;
        public TrackSegmentCreator trackSegmentCreatorLeft,
            trackSegmentCreatorCenter,
            trackSegmentCreatorRight,
            trackSegmentCreatorLine0,
            trackSegmentCreatorLine1;

        public override void Init()
        {
            base.Init();

            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;


            // All five segment creators share one Coords, set before any pre-generation.
            trackSegmentCreatorLeft.Coords = Coords;
            trackSegmentCreatorCenter.Coords = Coords;
            trackSegmentCreatorRight.Coords = Coords;
            trackSegmentCreatorLine0.Coords = Coords;
            trackSegmentCreatorLine1.Coords = Coords;
            // These are read after GeneratePoints has filled SplineBuilder, and the same three
            // arrays go to all five creators.
            Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
            Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();

            // Each call pairs a segment creator with the mesh creator of the same suffix; changing
            // an argument changes which mesh creator builds that part.
            trackSegmentCreatorLeft.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLeft, trackLengthInSec);
            trackSegmentCreatorCenter.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorCenter, trackLengthInSec);
            trackSegmentCreatorRight.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorRight, trackLengthInSec);
            trackSegmentCreatorLine0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine0, trackLengthInSec);
            trackSegmentCreatorLine1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, trackMeshCreatorLine1, trackLengthInSec);

            //Для Content
            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;
            ContentGenerator.PreGenerateContent();

            SpawnCharacter();

            Resources.UnloadUnusedAssets();
            // Once all generation is done, unused assets are unloaded and a full forced garbage
            // collection runs, so that leftovers from setup are reclaimed before play.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }
        protected override void Update()
        {
            base.Update();
            float time_sec = AudioPlayerObj.Time_sec;
            trackSegmentCreatorLeft.TryCreateNext(time_sec);
            trackSegmentCreatorCenter.TryCreateNext(time_sec);
            trackSegmentCreatorRight.TryCreateNext(time_sec);
            trackSegmentCreatorLine0.TryCreateNext(time_sec);
            trackSegmentCreatorLine1.TryCreateNext(time_sec);
            // Two calls with the same time allow the content generator two chances to advance per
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
            // The smoothing works on the clone, so amplitudes keeps its raw values and amp_max
            // stays the raw peak.
            ArrayUtils.GaussSmooth(amplitudesSmooth, 5);
            float amp_max_smooth = Mathf.Max(amplitudesSmooth);
            // Light smoothing leaves the peak near the raw one, so mul is close to 1.5 and often
            // under the cap. For example, peaks of 0.8 and 0.75 give mul = 1.6, which exceeds the
            // cap of 1.33, so the cap applies and the peak becomes 1.0.
            float mul = amp_max / amp_max_smooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

            // Create curves
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
