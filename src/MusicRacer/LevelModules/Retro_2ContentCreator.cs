/*
 * Generates a retro-style level from the beat map. A single pass over BeatMap places crystals and
 * pillars on lanes from a System.Random seeded with the track seed, mountains every
 * mountainsDelta_sec seconds and palms on beats above 70% of the map's average. After the loop it
 * lays ground cells along the track's z extent, adds a background at the track's end for the three
 * listed quality names only, and calls CreateEndWall. Palms, mountains and ground are created by
 * actions queued on ActionTimelineObj, which instantiate them, register them with ContentManager
 * and wire their spectrum observers to _spectrumFlow. Palms and mountains also queue their own
 * removal.
 */
using System;
using System.Collections.Generic;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;

using UnityEngine;
using UnityEngine.Networking;

namespace MusicRacer.LevelModules
{
    public class Retro_2ContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj palm0_prefab;
        public LevelContentObj palm1_prefab;
        /// <summary>
        /// Distance along the tangent that each palm sits to the left or the right of the track.
        /// </summary>
        public float palmSlideOffset;

        public Ground ground_prefab;
        /// <summary>
        /// Ground cell size along z; sampled track z values are rounded up to a multiple of it.
        /// </summary>
        public int groundLength;

        public LevelContentObj mountains_prefab;
        /// <summary>
        /// Minimum seconds between mountain placements, measured from the last one.
        /// </summary>
        public float mountainsDelta_sec = 3f;
        /// <summary>
        /// Distance along Vector3d.right by which mountains are pushed to one side.
        /// </summary>
        public float mountainsSlideOffset;

        public LevelContentObj background_prefab;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            System.Random _RND = new System.Random(PointsCreator.GetSeed());
            // Palm threshold reference; e.g. with an average of 5, beats above 3.5 get a palm.
            float BeatMapAverage = ArrayUtils.Average(BeatMap);

            float lastCrystalCreation_sec = 0f;
            int prevLineIndex_crystal = 0;
            float lastMountainsCreation_sec = 0f;

            for (int step = 0; step < BeatMap.Length; step++)
            {
                float t = (float)step / (BeatMap.Length - 1);
                float t_sec = t * TrackLengthInSec;

                if (t_sec <= deadZone || t_sec >= (TrackLengthInSec - deadZone))
                    continue;

                if ((BeatMap[step]) > 0)
                {
                    int lineIndex = prevLineIndex_crystal;

                    // Beats within 0.2 s of the last crystal get none. Otherwise the lane is the
                    // last of ten draws, retried until within one of the previous lane.
                    if ((t_sec - lastCrystalCreation_sec) > 0.2f)
                    {
                        if ((t_sec - lastCrystalCreation_sec) > 0.2f)
                        {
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

                        // With a normal z below 0.3, a 1 in 5 draw from _RND adds a pillar on a
                        // lane other than the crystal's.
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

                // Time-based, not beat-based. Since the tracker starts at 0, the first mountains
                // come at the first step past both the dead zone and mountainsDelta_sec.
                if(( t_sec - lastMountainsCreation_sec) > mountainsDelta_sec)
                {
                    CreateMountains(t, t_sec);
                    lastMountainsCreation_sec = t_sec;
                }

                if (BeatMap[step] > (BeatMapAverage * 0.7f))
                {
                    CreatePalm(t, t_sec);
                }
            }

            CreateGround();

            // Any other quality name leaves out the background.
            string curQuality = MusicRacer.Managers.QualityManager.CurrQuality;
            if (curQuality == "QualityHigh" || curQuality == "QualityMedium" || curQuality == "QualityLow")
            {
                CreateBackground();
            }
            
            CreateEndWall();

        }

        private void CreatePalm(float t, float t_sec)
        {
            ActionTimelineObj.Add(() => {
                LevelContentObj palm_prefab;
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    palm_prefab = palm0_prefab;
                }
                else
                {
                    palm_prefab = palm1_prefab;
                }
                LevelContentObj newPalm = Instantiate(palm_prefab);

                ContentManager.AddObj(newPalm);

                // The palm appears 5 s before its beat and is removed 10 s after it, except within
                // 16 dead zones of the track's end.
                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newPalm.gameObject);
                    }, t_sec + 10);
                }

                // Range(0, 2) yields 0 or 1, which maps to -1 or +1 times palmSlideOffset along
                // the tangent.
                Vector3d positionSlide = PointsCreator.GetTangent(t) * ((UnityEngine.Random.Range(0, 2) - 0.5f) * 2f) * palmSlideOffset;

                newPalm.CoordsGoComponent.Coords = this.Coords;
                Vector3d bitan = PointsCreator.GetBitangent(t);
                Vector3 nor = PointsCreator.GetNormal(t);
                newPalm.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + positionSlide;
                newPalm.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation((Vector3)bitan, nor);

                // Replaces the local y angle with a random spin after the track-aligned rotation
                // is set.
                Vector3 tmpAngleEulers = newPalm.transform.localEulerAngles;
                tmpAngleEulers.y = UnityEngine.Random.value * 360;
                newPalm.transform.localEulerAngles = tmpAngleEulers;

                SoundUtils.ISpectrumObserver[] specs = newPalm.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 5.0f);
        }

        private void CreateMountains(float t, float t_sec)
        {
            ActionTimelineObj.Add(() => {
                LevelContentObj newMountains = Instantiate(mountains_prefab);

                ContentManager.AddObj(newMountains);

                // Mountains appear 10 s before their time and are removed 20 s after it, except
                // near the track's end.
                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newMountains.gameObject);
                    }, t_sec + 20);
                }

                int multiplayer = -1;
                int randI = 0;
                // Keeps the last of twenty draws from 0 to 10000; values above 5000 put the
                // mountains on the positive side, and the rest on the negative side.
                for (int i = 0; i < 20; i++)
                {
                    randI = UnityEngine.Random.Range(0, 10001);
                }
                if(randI > 5000)
                {
                    multiplayer = 1;
                }

                Vector3d positionSlide = Vector3d.right * multiplayer * mountainsSlideOffset;

                newMountains.CoordsGoComponent.Coords = this.Coords;
                // The track point is multiplied by (1, 0, 1) and then shifted sideways along
                // Vector3d.right, not along the track's tangent.
                newMountains.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) * new Vector3d(1, 0, 1) + positionSlide;

                Vector3 tmpAngleEulers = newMountains.transform.localEulerAngles;
                // Random spin about the local z axis.
                tmpAngleEulers.z = UnityEngine.Random.value * 360;
                newMountains.transform.localEulerAngles = tmpAngleEulers;

                SoundUtils.ISpectrumObserver[] specs = newMountains.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 10.0f);
        }

        private void CreateGround()
        {

            Dictionary<int, float> dict_coords = new Dictionary<int, float>();

            // About 100 samples at 1% steps of the track length; only cells hit by a sample get a
            // tile.
            float step = TrackLengthInSec * 0.01f;
            float t_sec = 0;
            while(t_sec < TrackLengthInSec)
            {
                float lt_sec = t_sec;
                // Time maps to a point index by the same fraction, clamped to the last point.
                int PosIndex = (int)Mathf.Clamp(t_sec / TrackLengthInSec * PointsCreator.Points.Length, 0.0f, (float) (PointsCreator.Points.Length - 1));


                double Zpos = PointsCreator.Points[PosIndex].z;

                // E.g. with groundLength 50, z = 120 rounds up to 150.
                int cellZ = Mathd.CeilToInt(Zpos / groundLength) * groundLength;

                // The dictionary keeps each cell to a single tile, created for the earliest sample
                // that reaches it.
                if(!dict_coords.ContainsKey(cellZ))
                {
                    dict_coords.Add(cellZ, lt_sec);

                    // Each tile is queued 15 s before its sample time, placed at (0, 0, cellZ),
                    // and has no removal queued.
                    ActionTimelineObj.Add(() => {
                        Ground newGround = GameObject.Instantiate(ground_prefab);
                        ContentManager.AddObj(newGround);
                        newGround.CoordsGoComponent.Coords = this.Coords;
                        newGround.CoordsGoComponent.PosInCoords = new Vector3d(0, 0, cellZ);

                        SoundUtils.ISpectrumObserver[] specs = newGround.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                        foreach (var sp in specs)
                        {
                            sp.SpectrumFlowMonoBeh = _spectrumFlow;
                        }

                    }, lt_sec - 15f);
                }

                t_sec += step;
            }
        }

        private void CreateBackground()
        {

            // Built immediately at the last track point rather than through the timeline, with its
            // spectrum observers wired at once.
            Vector3d lastPos = PointsCreator.Points[PointsCreator.Points.Length - 1];
            
            LevelContentObj go = Instantiate(background_prefab);
            go.CoordsGoComponent.Coords = this.Coords;
            go.CoordsGoComponent.PosInCoords = lastPos;
            foreach (var sp in go.GetComponentsInChildren<SoundUtils.ISpectrumObserver>())
            {
                sp.SpectrumFlowMonoBeh = _spectrumFlow;
            }
        }
    }
}
