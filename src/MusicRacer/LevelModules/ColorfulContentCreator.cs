/*
 * Builds a level of lane crystals, occasional pillars, ground tiles along the depth axis and an
 * end wall. PreGenerateContent walks the beat map with a Random seeded from PointsCreator to
 * choose lanes. CreateGround then samples the path about a hundred times and schedules one ground
 * tile per depth cell. All objects are scheduled as callbacks on ActionTimelineObj at track
 * seconds rather than created at once.
 */
using System.Collections.Generic;
using MathUtilsUnity;
using MusicRacer.Managers;
using MusicRacer.LevelModules.LevelContents;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class ColorfulContentCreator : LevelContentGeneratorBase
    {
        public Ground ground_prefab;
        /// <summary>
        /// Depth spacing of ground cells, in the same units as the z of the path points.
        /// </summary>
        public int groundLength;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();
            
            System.Random rnd = new System.Random(PointsCreator.GetSeed());
            int currInd = 0;
            float prevT_sec = 0f;
            for (int i = 0; i < BeatMap.Length; ++i)
            {
                float t_local = (float)i / (float)(BeatMap.Length - 1);
                float t_sec = t_local * TrackLengthInSec;
                // The first and last deadZone seconds of the track get no crystals or pillars.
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
                                    // Each retry again keeps only the tenth draw. The loop ends
                                    // once the lane is within one of currInd: with three lanes and
                                    // currInd 0, a 2 is rejected and only 0 or 1 pass.
                                    for (int sh = 0; sh < 10; ++sh)
                                    {
                                        nextInd = rnd.Next(0, lines.Length);
                                    }
                                }
                            }

                            CreateCrystal(t_local, t_sec, lines[nextInd]);
                            prevT_sec = t_sec;
                            if (PointsCreator.GetNormal(t_local).z < 0.3f && rnd.Next(0, 5) == 0)
                            {
                                int secondInd = rnd.Next(0, lines.Length);
                                // Rejects the crystal's lane, so a pillar never shares a lane with
                                // the crystal of the same beat.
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
                    }

                }
            }
            CreateGround();
            CreateEndWall();
        }

        void CreateGround()
        {
            Dictionary<int, float> ground = new Dictionary<int, float>();
            // One hundredth of the track length, so the loop takes about a hundred samples.
            float quantum = TrackLengthInSec * 0.01f;
            for (float t_sec = 0f; t_sec < TrackLengthInSec; t_sec += quantum)
            {
                // Converts sample time to a point index, clamped to the last point. Halfway along
                // a path of 500 points this gives index 250.
                int point_ind = (int)Mathf.Clamp(
                    (t_sec / TrackLengthInSec) * (float)PointsCreator.Points.Length,
                    0, (float)(PointsCreator.Points.Length - 1));
                double depth_e = PointsCreator.Points[point_ind].z;
                // Rounds depth up to a multiple of groundLength. With 100, a z of 250 becomes 300
                // and a z of 300 stays 300.
                int cellZ_ind = Mathd.CeilToInt(depth_e / (double)groundLength) * groundLength;

                // Each cell is scheduled once, at the first sample that reaches it.
                if (!ground.ContainsKey(cellZ_ind))
                {
                    ground.Add(cellZ_ind, t_sec);
                    float time = t_sec;
                    // A tile spawns 15 s before the first sampled time at its cell and is not
                    // removed here.
                    ActionTimelineObj.Add(() =>
                    {
                        Ground g = GameObject.Instantiate(ground_prefab);
                        ContentManager.AddObj(g);
                        g.CoordsGoComponent.Coords = Coords;
                        g.CoordsGoComponent.PosInCoords = new Vector3d(0f, 0f, cellZ_ind);
                        foreach (ISpectrumObserver obs in g.GetComponentsInChildren<ISpectrumObserver>())
                        {
                            obs.SpectrumFlowMonoBeh = _spectrumFlow;
                        }
                    }, time - 15.0f);
                }
            }
        }

    }
}
