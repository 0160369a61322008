/*
 * Sets up a track level with five parts from the loaded song. After the base setup and
 * CreateCurves, GeneratePoints smooths a copy of the inherited amplitudes and passes it to
 * SplineBuilder. SplineBuilder's high-resolution points, normals and tangents then feed each
 * segment creator, together with its matching mesh creator and the song length. The content
 * generator is then given the shared Coords, beatmap and length, content is pre-generated, and the
 * character is spawned. Each frame, the audio player's current time goes to every segment creator
 * and twice to the content generator.
 */
using MusicRacer.LevelModules;
using MathUtilsUnity;
using MusicRacer.Characters;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class RetroLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Each of these is paired by name with a segment creator below and passed to it explicitly
        /// in Init, not looked up among children.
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


            // Every segment creator gets the same Coords before PreGenerateSegments runs below.
            trackSegmentCreatorLeft.Coords = Coords;
            trackSegmentCreatorCenter.Coords = Coords;
            trackSegmentCreatorRight.Coords = Coords;
            trackSegmentCreatorLine0.Coords = Coords;
            trackSegmentCreatorLine1.Coords = Coords;
            Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
            Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();
            // The pairing matters: each segment creator receives the mesh creator with the same
            // suffix, so swapping two arguments would build one part with another part's mesh
            // creator.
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
            // Unused assets are unloaded and a forced collection of all generations runs once
            // setup is done, so memory left by the steps above is reclaimed before play.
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
            // Two calls with the same time give the content generator two chances to advance in
            // each frame.
            ContentGenerator.TryCreateNext(time_sec);
            ContentGenerator.TryCreateNext(time_sec);
        }
        // Create track points
        private void GeneratePoints()
        {
            // Copy and smooth and adjust amplitudes
            amplitudesSmooth = (float[])amplitudes.Clone();
            // amp_max comes from the raw array, which the clone above keeps untouched; scaling
            // brings the smoothed peak to 1.5 times this value.
            float amp_max = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 300);
            float amp_max_smooth = Mathf.Max(amplitudesSmooth);
            // The clamp upper bound 1 / amp_max_smooth keeps the smoothed peak at most 1 after
            // multiplying. For example, a raw peak of 0.6 and a smoothed peak of 0.3 give mul = 3,
            // capped to 3.33, so the final peak is 0.9.
            float mul = amp_max / amp_max_smooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

            // Create curves
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
