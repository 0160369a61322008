/*
 * Sets up a track level with five parts where a Seeker and a HardFollowCoords object receive the
 * shared Coords right after the base setup. Curves are created next. A smoothed, rescaled copy of
 * the amplitudes then becomes SplineBuilder's points. Its high-resolution points, normals and
 * tangents pre-generate each segment creator's segments for the song length. Content is
 * pre-generated from the beatmap, the character spawns, and unused assets and garbage are cleared.
 * Each frame the audio time drives all segment creators and four content generator attempts.
 */
using MusicRacer.LevelModules;
using MathUtilsUnity;
using MusicRacer.Characters;
using UnityEngine;

namespace MusicRacer.Logic {
	public class SeekerLevelLogic : MusicalLevelLogic {

		// Контроллер, который следует за координатами подсказок
		public Seeker seeker;

		public HardFollowCoords gradient;

		public TrackSegmentCreator segCenter, segL0, segL1, segL2, segL3;

		public override void Init() {
			base.Init();
			// Both followers get Coords before curves, segments or content are generated, so they
			// share the object that the segment creators and the content generator receive later.
			seeker.coordsTr.Coords = Coords;
			gradient.coordsGo.Coords = Coords;
			
			CreateCurves();
			GeneratePoints();

			float trackLengthInSec = AudioPlayerObj.Length_sec;

			Vector3d[] pointsResampled = SplineBuilder.Points_hires.ToArray();
			Vector3d[] normalsResampled = SplineBuilder.Normals_hires.ToArray();
			Vector3d[] tangentsResampled = SplineBuilder.Tangents_hires.ToArray();

			segCenter.Coords = Coords;
			segL0.Coords = Coords;
			segL1.Coords = Coords;
			segL2.Coords = Coords;
			segL3.Coords = Coords;
			// Each segment creator takes the first TrackMeshCreator found on itself or its
			// children.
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
			// Four TryCreateNext calls with one time value give the content generator up to four
			// chances to advance per frame.
			for (int i = 0; i < 4; i++) 
				ContentGenerator.TryCreateNext(time_sec);
		}
		// Create track points
		private void GeneratePoints() {

			// Copy and smooth and adjust amplitudes
			amplitudesSmooth = (float[])amplitudes.Clone();
			float amp_max = Mathf.Max(amplitudes);
			ArrayUtils.GaussSmooth(amplitudesSmooth, 400);
			float amp_max_smooth = Mathf.Max(amplitudesSmooth);
			// The smoothed peak becomes 1.5 times the raw peak, capped at 1. For example, a raw
			// peak of 0.3 and a smoothed peak of 0.1 give mul = 4.5, under the cap of 10, so the
			// peak becomes 0.45.
			float mul = amp_max / amp_max_smooth * 1.5f;
			ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(mul, 0, 1 / amp_max_smooth));

			// Create curves
			SplineBuilder.GeneratePoints(amplitudesSmooth);
		}
	}
}
