/*
 * Builds a level of lane crystals, occasional pillars, arches on strong beats, ground tiles and an
 * end wall. PreGenerateContent walks the beat map with a Random seeded from PointsCreator, placing
 * crystals and pillars and calling CreateArk for beats above half the map's peak. CreateGround
 * then tiles the depth axis, turning each tile's depth into a track fraction by binary search over
 * the z values of the path points. Every object is created by a callback on ActionTimelineObj at a
 * track second. Ground callbacks always schedule their own removal, arch callbacks only away from
 * the track end.
 */
using System;
using System.Collections.Generic;
using MathUtilsUnity;
using MusicRacer.Managers;
using MusicRacer.LevelModules.LevelContents;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class DistantLandsContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj tunnel_prefab;
        public LevelContentObj ground_prefab;
        public int groundLength;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();
            System.Random rnd = new System.Random(PointsCreator.GetSeed());
            // Peak of the beat map; beats above half of it also get an arch.
            float maxVal = Mathf.Max(BeatMap);
            int currInd = 0;
            float prevT_sec = 0f;
            for (int i = 0; i < BeatMap.Length; ++i)
            {
                float t_local = (float)i / (float)(BeatMap.Length - 1);
                float t_sec = t_local * TrackLengthInSec;
                if (t_sec > deadZone && t_sec < TrackLengthInSec - deadZone)
                {
                    if (BeatMap[i] > 0)
                    {
                        int nextInd = currInd;
                        // Beats closer than 0.2 s to the last placed one add no crystal.
                        if (t_sec - prevT_sec > 0.2f)
                        {// accidental change
                            if (t_sec - prevT_sec > 0.2f)
                            {
                                for (int sh = 0; sh < 10; ++sh)
                                {
                                    nextInd = rnd.Next(0, lines.Length);
                                }

                                // emulating strafings
                                while (Mathf.Abs(nextInd - currInd) > 1)
                                {
                                    for (int sh = 0; sh < 10; ++sh)
                                    {
                                        nextInd = rnd.Next(0, lines.Length);
                                    }
                                }
                            }

                            CreateCrystal(t_local, t_sec, lines[nextInd]);
                            // Only placed crystals advance prevT_sec, so the 0.2 s gap is measured
                            // from the last crystal, not from the last beat.
                            prevT_sec = t_sec;
                            if (PointsCreator.GetNormal(t_local).z < 0.3f && rnd.Next(0, 5) == 0)
                            {
                                int secondInd = rnd.Next(0, lines.Length);
                                while (secondInd == nextInd)
                                {
                                    secondInd = rnd.Next(0, lines.Length);
                                }
                                CreatePillar(t_local, t_sec, lines[secondInd]);
                            }
                        }
                        {
                            currInd = nextInd;
                        }

                        if (BeatMap[i] > maxVal * 0.5f)
                        {
                            // Offset 0 puts the arch on the path point itself.
                            CreateArk(t_local, t_sec,0f);
                        }
                    }
                }
            }
            CreateGround();
            CreateEndWall();
        }

        /// <summary>
        /// Spawns tunnel_prefab 6 s before the beat and removes it 12 s after, unless t_sec falls
        /// within 16 deadZones of the end. The arch faces along the path bitangent, with the path
        /// normal as up.
        /// </summary>
        void CreateArk(float t, float t_sec, float offset)
        {
            ActionTimelineObj.Add(() => {
                LevelContentObj obj = GameObject.Instantiate(tunnel_prefab);
                ContentManager.AddObj(obj);
                // With a 200 s track and deadZone 2, arches from 168 s on are never removed here.
                if (t_sec < (TrackLengthInSec - deadZone * 16f))
                {
                    ActionTimelineObj.Add(() => { GameObject.Destroy(obj.gameObject); }, t_sec + 12f);
                }
                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;
                Vector3 bitangent = (Vector3)PointsCreator.GetBitangent(t);
                Vector3 normal = (Vector3)PointsCreator.GetNormal(t);
                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(bitangent, normal);
                foreach (ISpectrumObserver obs in obj.GetComponentsInChildren<ISpectrumObserver>())
                {
                    obs.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 6.0f);
        }

        void CreateGround()
        {
            float t_len = TrackLengthInSec;
            // Tile length comes from the bounds of the prefab's MeshRenderer along z, so
            // consecutive tiles are one mesh length apart.
            double groundLegthZ = ground_prefab.GetComponentInChildren<MeshRenderer>().bounds.size.z;
            // Tiles stop short of the depth at t = 0.999.
            double endPoint = PointsCreator.GetPoint(0.999).z;

            {
                List<double> groundPositions = new List<double>();
                for (double zZ = 0; zZ < endPoint; zZ += groundLegthZ)
                {
                    groundPositions.Add(zZ);
                }
                List<double> cashedPoints = new List<double>(PointsCreator.Points.Length);
                for (int i = 0; i < PointsCreator.Points.Length; ++i)
                {
                    cashedPoints.Add(PointsCreator.Points[i].z);
                }
                List<double> t_s = new List<double>(groundPositions.Count);
                for (int i = 0; i < groundPositions.Count; ++i)
                {
                    // BinarySearch needs the z values in ascending order. With no exact match,
                    // ~ind is the index of the first larger z. Minus one gives the last point
                    // before the tile, or -1 when the tile lies before the first point.
                    int ind = cashedPoints.BinarySearch(groundPositions[i]);
                    if (ind < 0)
                    {
                        ind = ~ind - 1;
                    }
                    // Divides by Count + 1: with 1000 points and index 500, t is about 0.4995.
                    double t = ((double)ind / (double)(cashedPoints.Count + 1));
                    t_s.Add(t);
                }
                for (int i = 0; i < t_s.Count; i++)
                {
                    double t = t_s[i];
                    // The last tile reuses its own t, since no later entry exists.
                    double nextT = t_s[Mathf.Min(i + 1, groundPositions.Count - 1)];
                    // Copy for the closure, because the for-loop variable i is shared across
                    // iterations.
                    int i_local = i;
                    ActionTimelineObj.Add(() =>
                    {
                        LevelContentObj g = GameObject.Instantiate(ground_prefab);
                        ContentManager.AddObj(g);
                        g.CoordsGoComponent.Coords = Coords;
                        g.CoordsGoComponent.PosInCoords = new Vector3d(0, 0, groundPositions[i_local]);
                        foreach (ISpectrumObserver obs in g.GetComponentsInChildren<ISpectrumObserver>())
                        {
                            obs.SpectrumFlowMonoBeh = _spectrumFlow;
                        }
                        // A tile is removed 1.25 s after the next tile's time and spawned 5 s
                        // before its own.
                        ActionTimelineObj.Add(() => { GameObject.Destroy(g.gameObject); }, (float)nextT * t_len + 1.25f);
                    }, (float)t * t_len - 5f);
                }
            }
        }

    }
}
