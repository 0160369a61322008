/*
 * Shared base for the level content generators. Subclasses override PreGenerateContent to walk the
 * beat data once and queue spawn actions on an ActionTimeline, and TryCreateNext passes a playback
 * time on to that timeline. Each queued action instantiates a prefab, registers it with
 * ContentManager and places it on the spline from PointsCreator inside the Coords system. It then
 * gives the shared SpectrumFlow to every ISpectrumObserver child and may queue a destroy action
 * for the object. Awake must run before any generation, because it creates the timeline and
 * resolves the spline builder.
 */
using MusicRacer.LevelModules.LevelContents;
using System;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class LevelContentGeneratorBase : MonoBehaviour
    {
        public LevelContentManager ContentManager { get; set; }
        public CoordinatesAnchor.CoordsSystem Coords { get; set; }

        [SerializeField] protected Logic.MusicalLevelLogic _levelLogic;
        [SerializeField] protected SoundUtils.SpectrumFlow _spectrumFlow; public SoundUtils.SpectrumFlow SpectrumFlowComponent { get => _spectrumFlow; }
        public ActionTimelines.ActionTimeline ActionTimelineObj { get; protected set; }
        public float[] BeatMap { get; set; }
        public float TrackLengthInSec { get; set; }
        public ISplineBuilder PointsCreator { get; protected set; }
        /// <summary>
        /// Counts crystals scheduled, not spawned: the count rises when CreateCrystal queues its
        /// action, before that action runs.
        /// </summary>
        public int MaxCrystalsCount { get; protected set; }
        public Logic.MusicalLevelLogic LevelLogic { get => _levelLogic; set => _levelLogic = value; }
        public float DeadZone { get => deadZone; set => deadZone = value; }

        [SerializeField] protected MonoBehaviour pointsCreator;

        [SerializeField] protected float[] lines;

        [SerializeField] protected LevelContentObj crystal_prefab;
        [SerializeField] protected LevelContentObj pillar_prefab;
        [SerializeField] protected LevelContentObj endWall_prefab;

        /// <summary>
        /// Seconds at each end of the track where subclasses skip beats. It also sets the cut-off
        /// deadZone * 2 * 8 after which spawned objects get no destroy action; with 2, a 200 s
        /// track keeps every object timed at 168 s or later.
        /// </summary>
        [SerializeField] protected float deadZone = 2f;
        /// <summary>
        /// Number of spline points back from the last one where the end wall stands, so Points must
        /// hold at least this many entries.
        /// </summary>
        [SerializeField] protected int endWallOffset = 100;

        public virtual void PreGenerateContent()
        {
        }

        public virtual bool TryCreateNext(float t)
        {
            return ActionTimelineObj.TryInvokeNext(t);
        }

        protected virtual void Awake()
        {
            // The cast throws InvalidCastException if the serialized component does not implement
            // ISplineBuilder.
            PointsCreator = (ISplineBuilder)pointsCreator;
            // Each Awake creates a new timeline, so anything queued earlier is gone and generation
            // has to follow Awake.
            ActionTimelineObj = new ActionTimelines.ActionTimeline();
        }

        protected virtual void CreateCrystal(float t, float t_sec, float offset)
        {
            // In cinematic mode no crystal is queued and MaxCrystalsCount stays unchanged.
            if (LevelLogic.GameMode == "LevelMode_Cinematic")
                return;

            MaxCrystalsCount++;

            // The spawn action is keyed two seconds before the beat time t_sec. Here t is the
            // normalized spline parameter and offset is a shift along the spline tangent.
            ActionTimelineObj.Add(() =>
            {
                var obj = UnityEngine.Object.Instantiate(crystal_prefab);
                ContentManager.AddObj(obj);
                // The destroy action is added from inside the running spawn action so it can
                // capture this instance; for example, a crystal for the beat at 50 s gets its
                // destroy entry at key 50.5.
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 0.5f);

                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;

                // The object faces along the bitangent, with the spline normal as its up
                // direction.
                Vector3 tangent = PointsCreator.GetBitangent(t);
                Vector3 normal = PointsCreator.GetNormal(t);

                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(tangent, normal);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 2f);
            
        }
        protected virtual void CreatePillar(float t, float t_sec, float offset)
        {
            // Pillars are skipped in both free and cinematic modes.
            if (LevelLogic.GameMode == "LevelMode_Free" || LevelLogic.GameMode == "LevelMode_Cinematic")
                return;

            // Pillars are queued five seconds before the beat and destroyed 1.25 s after it.
            ActionTimelineObj.Add(() =>
            {
                var obj = UnityEngine.Object.Instantiate(pillar_prefab);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 1.25f);

                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;

                Vector3 tangent = PointsCreator.GetBitangent(t);
                // Pillars on the positive offset side face the opposite way to those on the other
                // side.
                if (offset > 0f)
                    tangent = -tangent;
                Vector3 normal = PointsCreator.GetNormal(t);

                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(tangent, normal);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 5f);
            
        }
        protected virtual void CreateEndWall()
        {
            // The end wall is queued with key 0 and never gets a destroy action.
            ActionTimelineObj.Add(() =>
            {
                var objEndWall = UnityEngine.Object.Instantiate(endWall_prefab);
                ContentManager.AddObj(objEndWall);

                objEndWall.CoordsGoComponent.Coords = Coords;

                // The facing comes from the bitangent near the end of the spline, flattened to the
                // horizontal plane so the wall stands upright.
                Vector3 a = PointsCreator.GetBitangent(0.99f);
                a.y = 0f;

                var points = PointsCreator.Points;
                // For example, 1000 points with endWallOffset 100 put the wall at index 900.
                objEndWall.CoordsGoComponent.PosInCoords = points[points.Length - endWallOffset];
                // The rotation is set on the transform directly rather than through
                // RotationInCoords.
                objEndWall.transform.rotation = Quaternion.LookRotation(a, Vector3.up);

                var spectrums = objEndWall.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;

                // Any roll around the local z axis is cleared after placement.
                var rotEulers = objEndWall.transform.localEulerAngles;
                rotEulers.z = 0;
                objEndWall.transform.localEulerAngles = rotEulers;
            }, 0f);
            
        }
    }
}
