/*
 * Builds station levels in three steps that PreGenerateContent runs in order: beat-driven
 * crystals, pillars and decorations, then rooms spaced along the spline's z coordinate, then the
 * end wall. All of them are queued on the base ActionTimeline. Crystal and pillar choices follow
 * the same seeded System.Random rules as the other generators, while room and decoration picks use
 * UnityEngine.Random.
 */
using MusicRacer.LevelModules.LevelContents;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MusicRacer.LevelModules
{
	public class StationContentCreator : LevelContentGeneratorBase
	{
        /// <summary>
        /// Prefab pool for decorations; one is picked at random each time a decoration action runs.
        /// </summary>
        public LevelContentObj[] decorations;
        public float decorationsStep_sec;
        /// <summary>
        /// Upper bound of a decoration's distance from the spline; the lower bound is each prefab's
        /// own radius.
        /// </summary>
        public float decorationMaxRadius;

        public Room[] rooms_prefabs;
        /// <summary>
        /// Gap added after each room's z size when spacing rooms.
        /// </summary>
        public float roomOffset;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();
            CreateTrackObjects();
            CreateRooms();
            CreateEndWall();
        }

        private void CreateTrackObjects()
        {
            var randGen = new System.Random(PointsCreator.GetSeed());

            var maxBeted = Mathf.Max(BeatMap);
            var lastLineIndex = 0;
            var lastCrystalSec = 0f;
            for (int i = 0; i < BeatMap.Length; i++)
            {
                var t = (float)i / (BeatMap.Length - 1);
                var t_sec = t * TrackLengthInSec;
                if (t_sec <= deadZone || t_sec >= TrackLengthInSec - deadZone)
                    continue;

                if (BeatMap[i] > 0f)
                {
                    var newIndex = lastLineIndex;
                    // Same selection as the other generators: crystals are at least 0.2 s apart,
                    // and each sits on a line at most one step from the previous one.
                    if (t_sec - lastCrystalSec > 0.2f)
                    {
                        for (int j = 0; j < 10; j++)
                            newIndex = randGen.Next(0, lines.Length);
                        while (Math.Abs(newIndex - lastLineIndex) > 1)
                            for (int j = 0; j < 10; j++)
                                newIndex = randGen.Next(0, lines.Length);

                        CreateCrystal(t, t_sec, lines[newIndex]);
                        lastCrystalSec = t_sec;
                        if (PointsCreator.GetNormal(t).z < 0.3f && randGen.Next(0, 5) == 0)
                        {
                            var randIndex = randGen.Next(0, lines.Length);
                            while (randIndex == newIndex)
                                randIndex = randGen.Next(0, lines.Length);

                            CreatePillar(t, t_sec, lines[randIndex]);
                        }
                    }
                    lastLineIndex = newIndex;
                }

                // A decoration needs a sample above 30 % of the maximum; for example, with a
                // maximum of 2.0, any value above 0.6 qualifies.
                if (BeatMap[i] > maxBeted * 0.3f)
                {
                    CreateDecorations(t, t_sec);
                }
            }
        }
        private void CreateRooms()
        {
            var lastPos = 0f;

            // The room for the next slot is chosen before its spacing check, because its own z
            // size sets how far along the next point must be.
            var randIndex = UnityEngine.Random.Range(0, rooms_prefabs.Length);
            var listOfDelActions = new List<System.Action>();

            var points = PointsCreator.Points;
            for (int i = 0; i < points.Length; i++)
            {
                var point = points[i];

                // Here t and t_sec come from the point index, not from BeatMap, so rooms follow
                // the spline geometry rather than the beats.
                var t = (float)i / (points.Length - 1);
                var t_sec = t * TrackLengthInSec;
                // A point qualifies only once its z passes lastPos plus the chosen room's size and
                // roomOffset; for example, size 50 and offset 10 place the first room at the first
                // point with z above 60.
                if (point.z <= lastPos + rooms_prefabs[randIndex].size.z + roomOffset)
                    continue;

                // This copy is needed because randIndex is reassigned below, and the closure would
                // otherwise read the last value drawn; t and t_sec are already fresh for each pass
                // through the loop.
                var localRandIndex = randIndex;

                listOfDelActions.Add(() => { CreateRoom(t, t_sec, localRandIndex); });

                // lastPos advances by the fixed spacing, not to the point's z, so it becomes 60
                // even if the room went in at z 63.
                lastPos += rooms_prefabs[randIndex].size.z + roomOffset;

                randIndex = UnityEngine.Random.Range(0, rooms_prefabs.Length);
            }
            // The last four candidate rooms along the track, or all of them if there are fewer,
            // are dropped before any room is queued.
            for (int i = 0; i < 4 && listOfDelActions.Count > 0; i++)
                listOfDelActions.RemoveAt(listOfDelActions.Count - 1);
            for (int i = 0; i < listOfDelActions.Count; i++)
                listOfDelActions[i].Invoke();
        }
        private void CreateRoom(float t, float t_sec, int roomIndex)
        {
            // Rooms are queued 20 s ahead and destroyed 40 s after their time.
            ActionTimelineObj.Add(() =>
            {
                var obj = UnityEngine.Object.Instantiate(rooms_prefabs[roomIndex]);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 40f);

                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t);
                // The rotation is reset to identity and then rolled around the room's own forward
                // axis by a random angle in -180..180 degrees; RotationInCoords is not used.
                obj.CoordsGoComponent.Tr.rotation = Quaternion.identity;
                obj.CoordsGoComponent.Tr.Rotate(Vector3.forward, UnityEngine.Random.Range(-180f, 180f), Space.Self);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 20f);
            
        }
        private void CreateDecorations(float t, float t_sec)
        {
            ActionTimelineObj.Add(() =>
            {
                var randIndex = UnityEngine.Random.Range(0, decorations.Length);

                var obj = UnityEngine.Object.Instantiate(decorations[randIndex]);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 2.5f);

                obj.CoordsGoComponent.Coords = Coords;

                Vector3 tangent = PointsCreator.GetBitangent(t);
                Vector3 normal = PointsCreator.GetNormal(t);

                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(tangent, normal);

                var point = PointsCreator.GetPoint(t);
                // The offset is the right vector rolled randomly around z, with a length between
                // the decoration's radius and decorationMaxRadius, so the decoration lands in a
                // ring around the spline point.
                obj.CoordsGoComponent.PosInCoords = point + Quaternion.Euler(0, 0, UnityEngine.Random.value * 360) * MathUtilsUnity.Vector3d.right * UnityEngine.Random.Range(obj.radius, decorationMaxRadius);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 10f);
            
        }
    }
}
