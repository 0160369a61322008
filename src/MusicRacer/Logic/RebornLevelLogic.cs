/*
 * Sets up a track level with five parts, built from the loaded song. Init runs the base setup and
 * CreateCurves. GeneratePoints then smooths a copy of the inherited amplitudes and passes it to
 * SplineBuilder. Every segment creator gets the shared Coords and the spline's high-resolution
 * points, normals and tangents to pre-generate its segments. The content generator is then filled
 * in, the character spawns, and unused assets and garbage are cleared. Each frame, the audio
 * player's time drives the segment creators and the content generator.
 */
using MusicRacer.LevelModules;
using MathUtilsUnity;
using MusicRacer.Characters;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class RebornLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// All five receive the same Coords and the same three spline arrays; each finds its
        /// TrackMeshCreator through GetComponentInChildren at Init.
        /// </summary>
        public TrackSegmentCreator segCenter, segL0, segL1, segL2, segL3;

        public override void Init()
        {
            base.Init();


            CreateCurves();
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            // These are read only after GeneratePoints has handed the smoothed amplitudes to
            // SplineBuilder. Each ToArray runs once, so all five creators share the same three
            // array instances.
            Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
            Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();

            segCenter.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            segL2.Coords = Coords;
            segL3.Coords = Coords;
            segCenter.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL0.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL1.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL2.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL2.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
            segL3.PreGenerateSegments(pointsResampled, normalsResampled, tangentsResampled, segL3.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

            //Для Content
            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;
            ContentGenerator.PreGenerateContent();

            SpawnCharacter();

            Resources.UnloadUnusedAssets();
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }
        protected override void Update()
        {
            base.Update();
            float time_sec = AudioPlayerObj.Time_sec;
            segCenter.TryCreateNext(time_sec);
            segL0.TryCreateNext(time_sec);
            segL1.TryCreateNext(time_sec);
            segL2.TryCreateNext(time_sec);
            segL3.TryCreateNext(time_sec);
            // Four TryCreateNext calls with the same time give the content generator four chances
            // to advance in one frame.
            for (int i = 0; i < 4; i++)
                ContentGenerator.TryCreateNext(time_sec);
        }
        // Create track points
        private void GeneratePoints()
        {
            // Copy and smooth and adjust amplitudes
            amplitudesSmooth = (float[])amplitudes.Clone();
            float amp_max = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 300);
            float amp_max_smooth = Mathf.Max(amplitudesSmooth);
            // The smoothed peak ends at 1.5 times the raw peak, but never above 1. For example, a
            // raw peak of 0.4 and a smoothed peak of 0.2 give mul = 3, under the cap of 5, so the
            // new peak is 0.6.
            float mul = amp_max / amp_max_smooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

            // Create curves
            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
