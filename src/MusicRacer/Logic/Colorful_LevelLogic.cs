/*
 * Sets up the Colorful level, which takes its track geometry from a dedicated
 * OffsettedSplineBuilder and not from the inherited SplineBuilder. Init smooths the amplitudes
 * only lightly before building that spline, has five segment creators pre-plan segments over its
 * high-resolution arrays, and prepares the content generator. Update feeds the audio playback time
 * to every creator and to the content generator twice per frame. Segments made by the centre
 * creator are passed to a handler that stretches and turns their particle systems along the
 * segment. The handler is attached at the end of Init and detached in OnDestroy.
 */
using System.Linq;
using MathUtilsUnity;
using MusicRacer.LevelModules;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class Colorful_LevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Source of all point, normal and tangent data in this level; GeneratePoints fills it, so
        /// Init must call GeneratePoints before reading its hires arrays.
        /// </summary>
        public OffsettedSplineBuilder trackPointsCreator;
        public TrackSegmentCreator segLeft;
        public TrackSegmentCreator segCenter;
        public TrackSegmentCreator segRight;
        public TrackSegmentCreator segL0;
        public TrackSegmentCreator segL1;

        public override void Init()
        {
            base.Init();
            CreateCurves();
            // Must come before the trackPointsCreator arrays are read below.
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            segLeft.Coords = Coords;
            segCenter.Coords = Coords;
            segRight.Coords = Coords;
            segL0.Coords = Coords;
            segL1.Coords = Coords;
            // ToArray copies each hires sequence once, and all five creators share those arrays.
            Vector3d[] pts = trackPointsCreator.Points_hires.ToArray();
            Vector3d[] nrms = trackPointsCreator.Normals_hires.ToArray();
            Vector3d[] tngs = trackPointsCreator.Tangents_hires.ToArray();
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

            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;

            ContentGenerator.PreGenerateContent();
            SpawnCharacter();
            Resources.UnloadUnusedAssets();
            // Forces a full blocking collection of every generation after loading and
            // pre-generation, before play begins.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
            // Segments are created only in Update, so every one gets its particles aligned.
            segCenter.OnSegmentCreated += OnSegmentCreated;
        }

        protected override void Update()
        {
            base.Update();
            float currTrackTurnSec = AudioPlayerObj.Time_sec;
            segLeft.TryCreateNext(currTrackTurnSec);
            segRight.TryCreateNext(currTrackTurnSec);

            // The centre creator is the one whose new segments raise OnSegmentCreated, so its
            // particle handling happens inside this call.
            segCenter.TryCreateNext(currTrackTurnSec);
            segL0.TryCreateNext(currTrackTurnSec);
            segL1.TryCreateNext(currTrackTurnSec);
            // Two content polls per frame.
            ContentGenerator.TryCreateNext(currTrackTurnSec);
            ContentGenerator.TryCreateNext(currTrackTurnSec);
        }

        private void OnDestroy()
        {
            // Detaches the handler so the centre creator does not keep calling into this destroyed
            // component.
            segCenter.OnSegmentCreated -= OnSegmentCreated;
        }

        /// <summary>
        /// Turns every particle system under the new segment so it faces from start to end, and
        /// sets the shape length to the distance between them. Example: start (0,0,0) and end
        /// (0,0,10) give a rotation facing +z and a length of 10. The shape module is a struct
        /// view, and assigning length through the copy still updates the particle system.
        /// </summary>
        private void OnSegmentCreated(TrackSegment segment, Vector3d start, Vector3d end)
        {
            foreach (var ps in segment.GetComponentsInChildren<ParticleSystem>())
            {
                ps.transform.rotation = Quaternion.LookRotation((Vector3)(end - start));
                ParticleSystem.ShapeModule shape = ps.shape;
                shape.length = (float)(end - start).Magnitude;
            }
        }

        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxAmp = Mathf.Max(amplitudes);
            // The smoothing parameter here is 5, far below the 200–400 used by the other level
            // logics shown.
            ArrayUtils.GaussSmooth(amplitudesSmooth, 5);
            float maxAmpSmooth = Mathf.Max(amplitudesSmooth);
            // The smoothed curve is rescaled so its peak becomes the smaller of 1.5 times the raw
            // peak and 1. For example, raw 0.6 with smoothed 0.5 gives 1.8, under the cap of 2, so
            // the peak becomes 0.9.
            float coeff = maxAmp / maxAmpSmooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(coeff, 0, 1f / maxAmpSmooth));

            // Feeds the offset builder rather than the inherited SplineBuilder, which is why Init
            // reads trackPointsCreator.
            trackPointsCreator.GeneratePoints(amplitudesSmooth);
        }
    }
}
