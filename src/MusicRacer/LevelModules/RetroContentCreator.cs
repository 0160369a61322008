/*
 * Generates a synthwave-style level from the beat map. A single pass over BeatMap places crystals
 * and pillars on seeded lanes and palms on beats above 70% of the map's average. After the loop it
 * lays ground tiles along the track's z extent. Only for the three listed quality names does it
 * add a city background at the track's end. CreateEndWall comes last. Palms and ground are created
 * by actions added to ActionTimelineObj, each of which registers the object with ContentManager
 * and connects its spectrum observers to _spectrumFlow. The city background object is built
 * immediately, and only its buildings are filled in by queued actions.
 */
using System;
using System.Collections.Generic;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;

using UnityEngine;
using UnityEngine.Networking;

namespace MusicRacer.LevelModules
{
    public class RetroContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj palm0_prefab;
        public LevelContentObj palm1_prefab;
        /// <summary>
        /// Distance along the tangent by which each palm is pushed to the left or the right of the
        /// track.
        /// </summary>
        public float palmSlideOffset;

        public Ground ground_prefab;
        /// <summary>
        /// Size of a ground cell along z; track points are snapped up to multiples of it.
        /// </summary>
        public int groundLength;

        public LevelContentObj cityBackground_prefab;
        /// <summary>
        /// Only its direct children are used, each as a building template.
        /// </summary>
        public Transform cityBuildings_prefab; // Transform hierarchy
        public AnimationCurve cityHeiDistribution;
        /// <summary>
        /// Number of buildings spawned; the loop runs while i is below it, so a value of 10.5 gives
        /// 11.
        /// </summary>
        public float cityBuildingsCount;
        /// <summary>
        /// Buildings are spread over an ellipse of this half-width in x and half of it in z.
        /// </summary>
        public float cityRadius = 4000f;
        public Vector3 cityOffset;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            System.Random _RND = new System.Random(PointsCreator.GetSeed());
            // Palms use the average, not the maximum; e.g. with an average of 4, beats above 2.8
            // get a palm.
            float BeatMapAverage = ArrayUtils.Average(BeatMap);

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

                if (BeatMap[step] > (BeatMapAverage * 0.7f))
                {
                    CreatePalm(t, t_sec);
                }
            }

            CreateGround();

            // Any quality name other than these three skips the city background.
            string curQuality = MusicRacer.Managers.QualityManager.CurrQuality;
            if (curQuality == "QualityHigh" || curQuality == "QualityMedium" || curQuality == "QualityLow")
            {
                CreateCityBackground();
            }
            
            CreateEndWall();

        }

        private void CreatePalm(float t, float t_sec)
        {
            ActionTimelineObj.Add(() => {
                LevelContentObj palm_prefab;
                
                // Each palm prefab has an even chance, decided when the action runs.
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

                // The palm appears 5 s before its beat and goes 10 s after it, unless the beat
                // lies within 16 dead zones of the end.
                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newPalm.gameObject);
                    }, t_sec + 10);
                }

                // Range(0, 2) returns 0 or 1, which maps to -1 or +1, so the palm sits exactly
                // palmSlideOffset to one side along the tangent.
                Vector3d positionSlide = PointsCreator.GetTangent(t) * ((UnityEngine.Random.Range(0, 2) - 0.5f) * 2f) * palmSlideOffset;

                newPalm.CoordsGoComponent.Coords = this.Coords;
                Vector3d bitan = PointsCreator.GetBitangent(t);
                Vector3 nor = PointsCreator.GetNormal(t);
                newPalm.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + positionSlide;
                newPalm.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation((Vector3)bitan, nor);

                // After the track-aligned rotation, the local y angle is overwritten with a random
                // spin from 0 to 360 degrees.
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

        private void CreateGround()
        {
            Dictionary<int, float> dict_coords = new Dictionary<int, float>();

            // Samples the track at 1% steps of its length, so about 100 samples. Only the cells
            // those samples land in get a ground tile.
            float step = TrackLengthInSec * 0.01f;
            float t_sec = 0;
            while (t_sec < TrackLengthInSec)
            {
                float lt_sec = t_sec;
                // Converts time to a point index by the same fraction and clamps it to the last
                // point; e.g. half the track with 1000 points gives index 500.
                int PosIndex = (int) Mathf.Clamp(t_sec / TrackLengthInSec * PointsCreator.Points.Length, 0.0f, (float) (PointsCreator.Points.Length - 1));


                double Zpos = PointsCreator.Points[PosIndex].z;

                // Rounds z up to a multiple of groundLength; e.g. with 100, z = 250 and z = 300
                // both give 300, while z = -250 gives -200.
                int cellZ = Mathd.CeilToInt(Zpos / groundLength) * groundLength;

                // Each cell gets a tile only once, at the first sample time that reaches it.
                if (!dict_coords.ContainsKey(cellZ))
                {
                    dict_coords.Add(cellZ, lt_sec);

                    // Each tile appears 15 s before that time and has no removal queued. It sits
                    // at x = y = 0, so it follows only the track's z.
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

        private void CreateCityBackground()
        {

            // Built immediately at the track's last point, not through the timeline.
            Vector3d lastPos = PointsCreator.Points[PointsCreator.Points.Length - 1];

            LevelContentObj go = Instantiate(cityBackground_prefab);
            go.CoordsGoComponent.Coords = this.Coords;
            go.CoordsGoComponent.PosInCoords = lastPos;

            Transform[] buildings = new Transform[cityBuildings_prefab.childCount];

            for (int i = 0; i < buildings.Length; i++)
            {
                buildings[i] = cityBuildings_prefab.GetChild(i);
            }

            float[] heis = new float[buildings.Length];

            float maxhei = 0;
            for (int i = 0; i < buildings.Length; i++)
            {
                heis[i] = buildings[i].GetComponent<MeshRenderer>().bounds.max.y;
                maxhei = Mathf.Max(maxhei, heis[i]);
            }

            for (int i = 0; i < heis.Length; i++)
            {
                heis[i] = heis[i] / maxhei;
            }

            // Every building action is queued for time 0.
            for (int i = 0; i < cityBuildingsCount; i++)
            {
                ActionTimelineObj.Add(() => {
                    int newbui_i = UnityEngine.Random.Range(0, buildings.Length);
                    // Flattens a random point on a sphere of radius cityRadius: y becomes 0 and z
                    // is halved.
                    var buiPos = Vector3.Scale(UnityEngine.Random.onUnitSphere * cityRadius, new Vector3(1f, 0, 0.5f));
                    // 49 of the 50 possible values scale the building's height.
                    bool isScaling = (UnityEngine.Random.Range(0, 50) > 0);

                    Transform newBui = Instantiate(buildings[newbui_i]);

                    newBui.SetParent(go.transform, false);

                    if (isScaling)
                    {
                        // The curve gets the horizontal distance as a fraction of cityRadius; e.g.
                        // a building 2000 from the centre with a radius of 4000 reads the curve at
                        // 0.5, then is scaled by 0.7 to 1.
                        float hei = cityHeiDistribution.Evaluate(buiPos.magnitude / cityRadius);

                        hei *= UnityEngine.Random.Range(0.7f, 1f);

                        newBui.localScale = Vector3.Scale(newBui.localScale, new Vector3(1f, hei, 1f));
                    }
                    // The integer Range gives whole-degree spins from 0 to 359.
                    newBui.Rotate(0f, UnityEngine.Random.Range(0,360), 0f);
                    newBui.localPosition = buiPos + cityOffset;
                    
                }, 0f);
            }

            // Searches the children that exist at this moment; buildings added later by the queued
            // actions are not part of this search.
            SoundUtils.ISpectrumObserver[] specs = go.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

            foreach (var sp in specs)
            {
                sp.SpectrumFlowMonoBeh = _spectrumFlow;
            }
        }
    }
}
