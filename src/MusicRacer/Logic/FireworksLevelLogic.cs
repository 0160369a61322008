/*
 * Sets up the Fireworks level. Init smooths the amplitude curve with a wide setting, builds the
 * spline from it, and pre-plans five segment creators on the spline's standard-resolution Points,
 * Normals and Tangents rather than its hires arrays. It then prepares the content generator from
 * Coords, beat map and song length. Update reads the audio playback time and polls the three main
 * creators, the content generator twice, and the two remaining creators, in that order.
 */
using System.Linq;
using MathUtilsUnity;
using MusicRacer.LevelModules;
using MusicRacer.Managers;
using UnityEngine;

namespace MusicRacer.Logic
{
	public class FireworksLevelLogic : MusicalLevelLogic
	{
		/// <summary>
		/// Each creator builds meshes with the TrackMeshCreator among its own children and is given
		/// Coords just before its own pre-generation.
		/// </summary>
		public TrackSegmentCreator trackSegmentCreatorLeft;
		public TrackSegmentCreator trackSegmentCreatorCenter;
		public TrackSegmentCreator trackSegmentCreatorRight;
		public TrackSegmentCreator trackSegmentCreatorL0;
		public TrackSegmentCreator trackSegmentCreatorL1;

		public override void Init()
		{
			base.Init();
			CreateCurves();
			// Must come before the SplineBuilder arrays below are read.
			GeneratePoints();

			float trackLengthInSec = AudioPlayerObj.Length_sec;

			// Standard-resolution arrays, used directly without ToArray; all five creators get the
			// same ones.
			Vector3d[] pts = SplineBuilder.Points;
			Vector3d[] nrms = SplineBuilder.Normals;
			Vector3d[] tngs = SplineBuilder.Tangents;
			trackSegmentCreatorLeft.Coords = Coords;
			trackSegmentCreatorLeft.PreGenerateSegments(pts, nrms, tngs,
				trackSegmentCreatorLeft.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
			trackSegmentCreatorCenter.Coords = Coords;
			trackSegmentCreatorCenter.PreGenerateSegments(pts, nrms, tngs,
				trackSegmentCreatorCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
			trackSegmentCreatorRight.Coords = Coords;
			trackSegmentCreatorRight.PreGenerateSegments(pts, nrms, tngs,
				trackSegmentCreatorRight.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
			trackSegmentCreatorL0.Coords = Coords;
			trackSegmentCreatorL0.PreGenerateSegments(pts, nrms, tngs,
				trackSegmentCreatorL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
			trackSegmentCreatorL1.Coords = Coords;
			trackSegmentCreatorL1.PreGenerateSegments(pts, nrms, tngs,
				trackSegmentCreatorL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

			ContentManager.audioTrackInfo = State.trackInfo;
			ContentGenerator.ContentManager = ContentManager;
			ContentGenerator.Coords = Coords;
			ContentGenerator.BeatMap = beatmap;
			ContentGenerator.TrackLengthInSec = trackLengthInSec;

			// Depends on every content field set just above.
			ContentGenerator.PreGenerateContent();
			SpawnCharacter();
			Resources.UnloadUnusedAssets();
			// Forced full blocking collection of every generation, once, after pre-generation.
			System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
		}

		protected override void Update()
		{
			base.Update();
			// Audio playback time drives every creator and the content generator.
			float currTrackTurnSec = AudioPlayerObj.Time_sec;
			trackSegmentCreatorLeft.TryCreateNext(currTrackTurnSec);
			trackSegmentCreatorCenter.TryCreateNext(currTrackTurnSec);
			trackSegmentCreatorRight.TryCreateNext(currTrackTurnSec);
			// Content is polled twice here, between the main three creators and the L0/L1
			// creators.
			ContentGenerator.TryCreateNext(currTrackTurnSec);
			ContentGenerator.TryCreateNext(currTrackTurnSec);
			trackSegmentCreatorL0.TryCreateNext(currTrackTurnSec);
			trackSegmentCreatorL1.TryCreateNext(currTrackTurnSec);
		}

		private void GeneratePoints()
		{
			amplitudesSmooth = (float[])amplitudes.Clone();
			float maxAmp = Mathf.Max(amplitudes);
			// Uses a smoothing parameter of 400.
			ArrayUtils.GaussSmooth(amplitudesSmooth, 400);
			float maxAmpSmooth = Mathf.Max(amplitudesSmooth);
			// Rescales so the smoothed peak becomes the smaller of 1.5 times the raw peak and 1.
			// Example: raw 0.9, smoothed 0.3 gives 4.5, capped to about 3.33, so the peak becomes
			// 1.0.
			float coeff = maxAmp / maxAmpSmooth * 1.5f;
			ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(coeff, 0, 1f / maxAmpSmooth));

			SplineBuilder.GeneratePoints(amplitudesSmooth);
		}
	}
}
