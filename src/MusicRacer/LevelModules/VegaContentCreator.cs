/*
 * Builds Vega levels from one pass over BeatMap: crystals and pillars under the seeded line rules
 * shared with the other generators, arcs on strong beats and obelisks on medium ones, then the end
 * wall. With a positive maximum, the arc threshold lies above the obelisk threshold, so every
 * sample that gets an arc also gets an obelisk. Obelisks are given a random rotation and re-rolled
 * while they overlap a box around the track.
 */
using MusicRacer.LevelModules.LevelContents;
using System;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class VegaContentCreator : LevelContentGeneratorBase
	{
        public LevelContentObj arc_prefab;
        public LevelContentObj obelisk0_prefab;
        public LevelContentObj obelisk1_prefab;
        /// <summary>
        /// Scale for an obelisk's random offset from the spline point, applied to a point inside
        /// the unit sphere.
        /// </summary>
        public MathUtilsUnity.Vector3d obeliskVolume;
        /// <summary>
        /// Offsets shorter than this are pushed out to exactly this length in the same direction.
        /// </summary>
        public float obeliskMinDistance;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            var randGen = new System.Random(PointsCreator.GetSeed());

            // Reference for both thresholds; for example, with a maximum of 1.0, samples above 0.6
            // get an arc and those above 0.4 get an obelisk.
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
                if (BeatMap[i] > maxBeted * 0.6f)
                {
                    CreateArc(t, t_sec);
                }
                if (BeatMap[i] > maxBeted * 0.4f)
                {
                    CreateObelisk(t, t_sec, 0f);
                }
            }

            CreateEndWall();
        }

        private void CreateArc(float t, float t_sec)
        {
            // Arcs are queued delta = 8 s before the beat and destroyed delta * 0.25 = 2 s after
            // it.
            float delta = 8f;
            ActionTimelineObj.Add(() =>
            {
                var obj = UnityEngine.Object.Instantiate(arc_prefab);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + delta * 0.25f);

                obj.CoordsGoComponent.Coords = Coords;

                Vector3 tangent = PointsCreator.GetBitangent(t);
                Vector3 normal = PointsCreator.GetNormal(t);

                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t);
                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(tangent, normal);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - delta);
            
        }

        private void CreateObelisk(float t, float t_sec, float offset)
        {
            // Obelisks are queued 10 s ahead and destroyed 2.5 s after their time.
            ActionTimelineObj.Add(() =>
            {
                LevelContentObj prefab = null;
                // Each obelisk picks one of the two prefabs with equal odds.
                if (UnityEngine.Random.Range(0, 2) == 0)
                    prefab = obelisk0_prefab;
                else prefab = obelisk1_prefab;

                var obj = UnityEngine.Object.Instantiate(prefab);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 2.5f);

                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t);

                // For example, if the scaled offset has length 3 and obeliskMinDistance is 5, it
                // becomes a vector of length 5 in the same direction.
                MathUtilsUnity.Vector3d randomOffset = (MathUtilsUnity.Vector3d)UnityEngine.Random.insideUnitSphere * obeliskVolume;
                if (randomOffset.Magnitude < obeliskMinDistance)
                    randomOffset = randomOffset.Normalized * obeliskMinDistance;
                
                obj.CoordsGoComponent.PosInCoords += randomOffset;
                obj.CoordsGoComponent.RotationInCoords = UnityEngine.Random.rotationUniform;

                var collider = obj.GetComponentInChildren<BoxCollider>();
                Vector3 p = PointsCreator.GetPoint(t);
                // The test box sits at the spline point in the track's bitangent and normal frame,
                // with half-extents of SlideMax * 4 on its local x axis and 400 on y and z, and it
                // includes triggers.
                Quaternion rot = Quaternion.LookRotation(PointsCreator.GetBitangent(t), PointsCreator.GetNormal(t)); ;
                bool intersect = false;
                // There are up to 15 tries: if the obelisk's own box collider lies in that box,
                // its rotation is re-rolled on the transform and the test repeats, and the loop
                // stops at the first clear test.
                for (int i = 0; i < 15; i++)
                {
                    intersect = false;
                    foreach (var item in Physics.OverlapBox(p, new Vector3(LevelLogic.SlideMax * 4f, 400f, 400f), rot, 31, QueryTriggerInteraction.Collide))
                    {
                        if (item == collider)
                        {
                            intersect = true;
                            break;
                        }
                    }

                    if (!intersect)
                        break;

                    obj.transform.rotation = UnityEngine.Random.rotationUniform;
                }
                // If the last test still found an intersection, the obelisk is moved far down the
                // y axis.
                if (intersect)
                    obj.CoordsGoComponent.PosInCoords = new MathUtilsUnity.Vector3d(0, -999999, 0);


                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 10f);
        }
    }
}
