/*
 * Builds and runs one level layout. It analyses the loaded track and turns a smoothed, rescaled
 * copy of its amplitude curve into spline points. It then pre-generates five segment strips and
 * the level content along that spline, and spawns the racer. Each frame it passes the audio
 * playback time to every segment creator and to the content generator, and it gives the grid the
 * racer's position. An ArgumentException during setup or during a frame sends the player back to
 * the menu.
 */
using MusicRacer.LevelModules;
using System;
using UnityEngine;
using DebugOnScreen;
namespace MusicRacer.Logic
{
    public class LegacyLevelLogic : MusicalLevelLogic
    {
        public TrackSegmentCreator trackSegmentCreatorLeft;
        public TrackSegmentCreator trackSegmentCreatorCenter;
        public TrackSegmentCreator trackSegmentCreatorRight;
        public TrackSegmentCreator trackSegmentCreatorL0;
        public TrackSegmentCreator trackSegmentCreatorL1;
        public TetraGrid tetraGrid;
        public Waveflow waveflow;
        /// <summary>
        /// Order matters here. base.Init creates Coords, assigns SplineBuilder and loads the sound
        /// that CreateCurves reads. The spline must exist before its arrays are handed to the
        /// creators.
        /// </summary>
        public override void Init()
        {
            try
            {
                base.Init();
                CreateCurves();
                GeneratePoints();
                tetraGrid.Coords = Coords;
                tetraGrid.Init();

                float trackLengthInSec = this.AudioPlayerObj.Length_sec;
                // These are the low-resolution spline arrays, shared by all five creators. Each
                // creator gets Coords before PreGenerateSegments and uses its own child
                // TrackMeshCreator.
                var points = SplineBuilder.Points;
                var normals = SplineBuilder.Normals;
                var tangents = SplineBuilder.Tangents;

                trackSegmentCreatorLeft.Coords = Coords;
                trackSegmentCreatorLeft.PreGenerateSegments(points, normals, tangents, trackSegmentCreatorLeft.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
                trackSegmentCreatorCenter.Coords = Coords;
                trackSegmentCreatorCenter.PreGenerateSegments(points, normals, tangents, trackSegmentCreatorCenter.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
                trackSegmentCreatorRight.Coords = Coords;
                trackSegmentCreatorRight.PreGenerateSegments(points, normals, tangents, trackSegmentCreatorRight.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
                trackSegmentCreatorL0.Coords = Coords;
                trackSegmentCreatorL0.PreGenerateSegments(points, normals, tangents, trackSegmentCreatorL0.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);
                trackSegmentCreatorL1.Coords = Coords;
                trackSegmentCreatorL1.PreGenerateSegments(points, normals, tangents, trackSegmentCreatorL1.GetComponentInChildren<TrackMeshCreator>(), trackLengthInSec);

                ContentManager.audioTrackInfo = this.State.trackInfo;
                this.ContentGenerator.ContentManager = this.ContentManager;
                this.ContentGenerator.Coords = Coords;
                // The beatmap comes from CreateCurves. All generator fields are set before
                // PreGenerateContent.
                this.ContentGenerator.BeatMap = this.beatmap;
                this.ContentGenerator.TrackLengthInSec = trackLengthInSec;
                this.ContentGenerator.PreGenerateContent();

                // Spawning comes last, after content exists. After that, unused assets are
                // unloaded and one full collection is requested.
                SpawnCharacter();
                Resources.UnloadUnusedAssets();
                GC.Collect(GC.MaxGeneration, System.GCCollectionMode.Optimized);
            }
            catch (ArgumentException argExc)
            {
                DebugOnScreen.Debuger.LogError(argExc.Message);
                State.GoToMenu();
                // Because of this return, waveflow below gets Coords only when setup succeeded.
                return;
            }

            waveflow.Coords = Coords;
        }
        protected override void Update()
        {
            try
            {
                base.Update();
                float time_sec = this.AudioPlayerObj.Time_sec;
                trackSegmentCreatorLeft.TryCreateNext(time_sec);
                trackSegmentCreatorCenter.TryCreateNext(time_sec);
                trackSegmentCreatorRight.TryCreateNext(time_sec);

                // Character is only set by SpawnCharacter, so this line needs Init to have
                // finished.
                tetraGrid.ObserverPositionInCoords = this.Character.CoordsGoComponent.PosInCoords;
                // The generator gets two calls per frame with the same time value.
                this.ContentGenerator.TryCreateNext(time_sec);
                this.ContentGenerator.TryCreateNext(time_sec);
                trackSegmentCreatorL0.TryCreateNext(time_sec);
                trackSegmentCreatorL1.TryCreateNext(time_sec);
            }
            catch (ArgumentException argExc)
            {
                DebugOnScreen.Debuger.LogError(argExc.Message);
                State.GoToMenu();
            }
        }
        private void GeneratePoints()
        {
            amplitudesSmooth = (float[])amplitudes.Clone();
            float maxRealAmplitude = Mathf.Max(amplitudes);
            ArrayUtils.GaussSmooth(amplitudesSmooth, 400);
            float maxSmoothedAmplitude = Mathf.Max(amplitudesSmooth);

            // The clamp keeps the smoothed peak at or below 1. For example, a raw peak of 1.0 and
            // a smoothed peak of 0.4 give 2.5 × 1.5 = 3.75, clamped to 2.5, so the peak becomes
            // 1.0. A raw peak of 0.5 and a smoothed peak of 0.4 give 1.875, so the peak becomes
            // 0.75.
            float scale = maxRealAmplitude / maxSmoothedAmplitude;
            scale *= 1.5f;
            ArrayUtils.Mul(amplitudesSmooth, Mathf.Clamp(scale, 0f, 1f / maxSmoothedAmplitude));
            SplineBuilder.GeneratePoints(amplitudesSmooth); 
        }
    }
}
