/*
 * Sets up the Horizon level, where each segment creator is paired with a TrackMeshCreator assigned
 * in the inspector rather than found among its children. Init smooths the amplitude curve into the
 * spline and reads both the high-resolution and standard-resolution arrays. The back creator is
 * pre-planned on the standard arrays and the centre plus four line creators on the hires ones. It
 * then prepares the content generator. Update reads the audio playback time and polls all six
 * creators, then the content generator twice.
 */
using System.Linq;
using MathUtilsUnity;
using MusicRacer.LevelModules;
using MusicRacer.Managers;
using UnityEngine;

namespace MusicRacer.Logic
{
    public class HorizonLevelLogic : MusicalLevelLogic
    {
        /// <summary>
        /// Six creators: the centre, a back layer and four lines.
        /// </summary>
        public TrackSegmentCreator segmentCreatorCenter;
        public TrackSegmentCreator segmentCreatorBack;
        public TrackSegmentCreator segmentCreatorLine0;
        public TrackSegmentCreator segmentCreatorLine1;
        public TrackSegmentCreator segmentCreatorLine2;
        public TrackSegmentCreator segmentCreatorLine3;
        /// <summary>
        /// Each mesh creator is given only to the segment creator with the matching name in Init,
        /// so a missing reference here breaks only that layer.
        /// </summary>
        public TrackMeshCreator meshCreatorCenter;
        public TrackMeshCreator meshCreatorBack;
        public TrackMeshCreator meshCreatorLine0;
        public TrackMeshCreator meshCreatorLine1;
        public TrackMeshCreator meshCreatorLine2;
        public TrackMeshCreator meshCreatorLine3;

        public override void Init()
        {
            base.Init();
            CreateCurves();
            // Must come before either set of SplineBuilder arrays is read.
            GeneratePoints();

            float trackLengthInSec = AudioPlayerObj.Length_sec;

            // ToArray copies of the hires sequences, shared by the centre and the four line
            // creators.
            Vector3d[] pts_high = SplineBuilder.Points_hires.ToArray();
            Vector3d[] nrms_high = SplineBuilder.Normals_hires.ToArray();
            Vector3d[] tngs_high = SplineBuilder.Tangents_hires.ToArray();
            // Standard-resolution arrays; only the back creator uses them.
            Vector3d[] pts_low = SplineBuilder.Points; 
            Vector3d[] nrms_low = SplineBuilder.Normals;
            Vector3d[] tngs_low = SplineBuilder.Tangents;

            segmentCreatorCenter.Coords = Coords;
            segmentCreatorCenter.PreGenerateSegments(pts_high, nrms_high, tngs_high,
                meshCreatorCenter, trackLengthInSec);
            segmentCreatorBack.Coords = Coords;
            // The back layer is the only one planned on the standard-resolution points.
            segmentCreatorBack.PreGenerateSegments(pts_low, nrms_low, tngs_low,
                meshCreatorBack, trackLengthInSec);
            segmentCreatorLine0.Coords = Coords;
            segmentCreatorLine0.PreGenerateSegments(pts_high, nrms_high, tngs_high,
                meshCreatorLine0, trackLengthInSec);
            segmentCreatorLine1.Coords = Coords;
            segmentCreatorLine1.PreGenerateSegments(pts_high, nrms_high, tngs_high,
                meshCreatorLine1, trackLengthInSec);
            segmentCreatorLine2.Coords = Coords;
            segmentCreatorLine2.PreGenerateSegments(pts_high, nrms_high, tngs_high,
                meshCreatorLine2, trackLengthInSec);
            segmentCreatorLine3.Coords = Coords;
            segmentCreatorLine3.PreGenerateSegments(pts_high, nrms_high, tngs_high,
                meshCreatorLine3, trackLengthInSec);

            ContentManager.audioTrackInfo = State.trackInfo;
            ContentGenerator.ContentManager = ContentManager;
            ContentGenerator.Coords = Coords;
            ContentGenerator.BeatMap = beatmap;
            ContentGenerator.TrackLengthInSec = trackLengthInSec;

            // Every content field is set just above, before this call.
            ContentGenerator.PreGenerateContent();
            SpawnCharacter();
            Resources.UnloadUnusedAssets();
            // Forced full blocking collection of every generation, once, after loading.
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        }

        protected override void Update()
        {
            base.Update();
            // Audio playback time drives both track and content creation.
            float currTrackTurnSec = AudioPlayerObj.Time_sec;
            segmentCreatorCenter.TryCreateNext(currTrackTurnSec);
            segmentCreatorBack.TryCreateNext(currTrackTurnSec);
            segmentCreatorLine0.TryCreateNext(currTrackTurnSec);
            segmentCreatorLine1.TryCreateNext(currTrackTurnSec);
            segmentCreatorLine2.TryCreateNext(currTrackTurnSec);
            segmentCreatorLine3.TryCreateNext(currTrackTurnSec);
            // Two content polls per frame.
            ContentGenerator.TryCreateNext(currTrackTurnSec);
            ContentGenerator.TryCreateNext(currTrackTurnSec);
        }

        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxAmp = Mathf.Max(amplitudes);
            // Uses a smoothing parameter of 400, the same as Fireworks.
            ArrayUtils.GaussSmooth(amplitudesSmooth, 400);
            float maxAmpSmooth = Mathf.Max(amplitudesSmooth);
            // The smoothed peak becomes the smaller of 1.5 times the raw peak and 1. Example: raw
            // 0.2, smoothed 0.1 gives 3.0, under the cap of 10, so the peak becomes 0.3.
            float coeff = maxAmp / maxAmpSmooth * 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(coeff, 0, 1f / maxAmpSmooth));

            SplineBuilder.GeneratePoints(amplitudesSmooth);
        }
    }
}
