/*
 * Generates one track's level content before play. It walks the beat map to place lane crystals
 * and occasional pillars, then lays tunnel prefabs along the path points and adds an end wall.
 * Nothing is created during this pass: each object becomes a callback on ActionTimelineObj keyed
 * to a track second, and each spawn callback schedules its own removal. Lane choices draw from a
 * Random seeded by PointsCreator, so the crystal layout repeats for the same seed, beat map and
 * path.
 */
using System;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class CelestialContentCreator : LevelContentGeneratorBase
    {
        /// <summary>
        /// Tunnel prefabs, picked at random for each segment. The chosen index also indexes
        /// TunnelLengths, so that array needs at least as many entries.
        /// </summary>
        public LevelContentObj[] tunnel_prefabs;

        public double[] TunnelLengths;
        /// <summary>
        /// Extra path distance left empty before a segment whose prefab differs from the previous
        /// one.
        /// </summary>
        public float Spacer = 50f;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            System.Random rnd = new System.Random(PointsCreator.GetSeed());
            float avVal = ArrayUtils.Average(BeatMap);
            int currInd = 0;
            float prevT_sec = 0f;
            for (int i = 0; i < BeatMap.Length; ++i)
            {
                // Maps the beat index to a 0–1 track fraction and then to seconds. With 1001
                // entries and a 200 s track, index 500 gives 0.5 and 100 s.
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
                                // Only the last of the ten draws is kept. The others still advance
                                // rnd, so the count shapes every later lane.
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
                            prevT_sec = t_sec;
                            // The && short-circuits, so the one-in-five draw is taken only where
                            // the path normal's z is below 0.3. The path therefore also affects
                            // the rnd sequence.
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
                            // Runs for every positive beat. When the beat was too close, nextInd
                            // still equals currInd, so nothing changes.
                            currInd = nextInd;
                        }
                    }
                }
            }
            CreateTunnel();
            CreateEndWall();
        }

        /// <summary>
        /// Accumulates path length point by point. Each time the current segment's TunnelLengths
        /// distance is covered, it places the next segment at the point where that happens.
        /// </summary>
        void CreateTunnel()
        {
            Vector3d[] points = PointsCreator.Points;
            int len = points.Length;
            double totalLen = 0;
            double cellStart = 0;
            int curCell = 0;
            int randomCell = 0;
            for (int i = 1; i < len; i++)
            {
                float t_local = i / (float)(len - 1);
                float t_sec = t_local * TrackLengthInSec;
                totalLen += (points[i] - points[i - 1]).Magnitude;
                // offset tunnel a little to the past to create feasible illusion
                if (totalLen >= cellStart + (TunnelLengths[curCell]))
                {
                    // A different next prefab waits a further Spacer units, while the same prefab
                    // follows straight on.
                    if (randomCell != curCell && totalLen < cellStart + (TunnelLengths[curCell]) + Spacer)
                        continue;
                    // Copies for the lambda, which runs later on the timeline after these loop
                    // values have moved on.
                    int currPrefabIndex = randomCell;
                    int i_local = i;
                    // Spawns 5 s before this point's track time and removes the object 3 s after.
                    // The null check skips an object that is already gone.
                    ActionTimelineObj.Add(() => {
                        LevelContentObj obj = GameObject.Instantiate(this.tunnel_prefabs[currPrefabIndex]);
                        ContentManager.AddObj(obj);
                        obj.CoordsGoComponent.Coords = this.Coords;
                        obj.CoordsGoComponent.PosInCoords = points[i_local];
                        obj.CoordsGoComponent.Tr.rotation
                            = Quaternion.LookRotation(
                                (Vector3)this.PointsCreator.Bitangents[i_local],
                                (Vector3)this.PointsCreator.Normals[i_local]);

                        foreach (ISpectrumObserver obs in obj.GetComponentsInChildren<ISpectrumObserver>())
                        {
                            obs.SpectrumFlowMonoBeh = _spectrumFlow;
                        }

                        ActionTimelineObj.Add(() => {
                            if (obj != null)
                                GameObject.Destroy(obj.gameObject);
                        }, t_sec + 3.0f);
                    }, t_sec - 5f);
                    cellStart = totalLen;
                    curCell = randomCell;
                    // Uses UnityEngine.Random rather than rnd, so the prefab sequence does not
                    // follow PointsCreator's seed.
                    randomCell = UnityEngine.Random.Range(0, this.tunnel_prefabs.Length);
                }
            }
        }
    }
}
