/*
 * Builds the level content from the beat map in one pass over its steps. Crystals and pillars sit
 * on lanes drawn from a System.Random seeded with the track seed. Arks are placed on beats above
 * half the map's maximum. Buildings are placed on a fixed time step rather than on beats. Each
 * object is created by an action added to ActionTimelineObj, which instantiates it, hands it to
 * ContentManager, positions it from PointsCreator at t, connects its spectrum observers to
 * _spectrumFlow and, unless it is near the track's end, queues its destruction. CreateEndWall runs
 * after the loop.
 */
using System;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;

using UnityEngine;
using UnityEngine.Networking;

namespace MusicRacer.LevelModules
{
    public class New_KyotoContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj building0_prefab;
        public LevelContentObj building1_prefab;
        /// <summary>
        /// Minimum time in seconds between buildings; a building goes at the first step more than
        /// this after the last one.
        /// </summary>
        public float buildingStep;
        /// <summary>
        /// Random extra lead time in seconds, added to the fixed 30 s in CreateBuilding.
        /// </summary>
        public float buildingOffset_Tmax;
        /// <summary>
        /// Together with buildingOffset_Xmax, bounds the sideways distance along the tangent; the
        /// side itself is random.
        /// </summary>
        public float buildingOffset_Xmin;
        public float buildingOffset_Xmax;

        public LevelContentObj ark0_prefab;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            // The same seed and beat map give the same crystal and pillar lanes; building and ark
            // helpers use UnityEngine.Random.
            System.Random _RND = new System.Random(PointsCreator.GetSeed());
            float BeatMapMax = Mathf.Max(BeatMap);

            float lastBuildingCreation_sec = 0;

            float lastCrystalCreation_sec = 0f;
            int prevLineIndex_crystal = 0;

            for (int step = 0; step < BeatMap.Length; step++)
            {
                float t = (float)step / (BeatMap.Length - 1);
                float t_sec = t * TrackLengthInSec;

                if (t_sec <= deadZone || t_sec >= (TrackLengthInSec - deadZone))
                    continue;

                if ((BeatMap[step]) > 0)
                {
                    int lineIndex = prevLineIndex_crystal;

                    // The gap needed for any crystal here is 0.15 s, while a new lane is drawn
                    // only past 0.2 s. E.g. with the last crystal at 10.0 s, a beat at 10.18 s
                    // gets a crystal on the previous lane.
                    if ((t_sec - lastCrystalCreation_sec) > 0.15f)
                    {
                        if ((t_sec - lastCrystalCreation_sec) > 0.2f)
                        {
                            // Keeps the last of ten draws and retries until the lane is within one
                            // of the previous lane; e.g. previous lane 0 allows only 0 or 1.
                            for (int i = 0; i < 10; i++)
                            {
                                lineIndex = _RND.Next(0, lines.Length);
                            }
                            while (System.Math.Abs(lineIndex - prevLineIndex_crystal) > 1)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    lineIndex = _RND.Next(0, lines.Length);
                                }
                            }
                        }

                        CreateCrystal(t, t_sec, lines[lineIndex]);
                        lastCrystalCreation_sec = t_sec;

                        // With a normal z below 0.3, there is a 1 in 5 chance of a pillar on a
                        // different lane from the crystal.
                        if (PointsCreator.GetNormal(t).z < 0.3f)
                        {
                            if (_RND.Next(0, 5) == 0)
                            {
                                int pillarLineIndex = _RND.Next(0, lines.Length);
                                while (pillarLineIndex == lineIndex)
                                {
                                    pillarLineIndex = _RND.Next(0, lines.Length);
                                }
                                CreatePillar(t, t_sec, lines[pillarLineIndex]);
                            }
                        }
                    }

                    prevLineIndex_crystal = lineIndex;
                }

                // E.g. with a beat map maximum of 8, only beats above 4 get an ark.
                if (BeatMap[step] > (BeatMapMax * 0.5f))
                {
                    CreateArk(t, t_sec);
                }

                // Independent of the beat value. Because lastBuildingCreation_sec starts at 0, the
                // first building comes at the first step past both the dead zone and buildingStep.
                if ((t_sec - lastBuildingCreation_sec > buildingStep))
                {
                    CreateBuilding(t, t_sec);
                    lastBuildingCreation_sec = t_sec;
                }
            }

            CreateEndWall();
        }

        private void CreateArk(float t, float t_sec)
        {
            ActionTimelineObj.Add(() => {
                LevelContentObj newArk = Instantiate(ark0_prefab);

                ContentManager.AddObj(newArk);

                // The ark appears 6 s before its beat, and its removal is queued for 12 s after
                // it, but only when the beat lies before the last 16 dead zones of the track.
                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newArk.gameObject);
                    }, t_sec + 12.0f);
                }

                newArk.CoordsGoComponent.Coords = this.Coords;
                newArk.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t);
                var bt = PointsCreator.GetBitangent(t);
                var nor = PointsCreator.GetNormal(t);
                newArk.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(bt, nor);

                SoundUtils.ISpectrumObserver[] specs = newArk.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 6.0f);
        }

        /// <summary>
        /// Schedules a building 30 s plus up to buildingOffset_Tmax seconds before its beat and
        /// removes it twice that delay after, so it lives for three times that delay.
        /// </summary>
        private void CreateBuilding(float t, float t_sec)
        {
            // Drawn once at generation time, so the creation and destruction times share it; e.g.
            // a draw of 5 gives delta 35, creation at t_sec - 35 and removal at t_sec + 70.
            float delta = 30f + UnityEngine.Random.Range(0f, buildingOffset_Tmax);
            ActionTimelineObj.Add(() => {
                LevelContentObj building = null;

                // Each prefab has an even chance, decided when the action runs.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    building = building0_prefab;
                }
                else
                {
                    building = building1_prefab;
                }
                LevelContentObj newBuilding = Instantiate(building);

                newBuilding.CoordsGoComponent.Coords = this.Coords;
                ContentManager.AddObj(newBuilding);

                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newBuilding.gameObject);
                    }, t_sec + delta * 2);
                }

                // The magnitude lies between buildingOffset_Xmin and buildingOffset_Xmax. The sign
                // comes from Mathf.Sign of a value in [-0.5, 0.5], so a building can land on
                // either side of the track.
                Vector3d tang = PointsCreator.GetTangent(t) * UnityEngine.Random.Range(buildingOffset_Xmin, buildingOffset_Xmax) * Mathf.Sign(UnityEngine.Random.value - 0.5f);

                Vector3d point = PointsCreator.GetPoint(t) + tang;
                newBuilding.CoordsGoComponent.PosInCoords = point;
                // Buildings keep the identity rotation instead of following the track's bitangent
                // and normal.
                newBuilding.CoordsGoComponent.RotationInCoords = Quaternion.identity;

                SoundUtils.ISpectrumObserver[] specs = newBuilding.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - delta);
        }
    }
}
