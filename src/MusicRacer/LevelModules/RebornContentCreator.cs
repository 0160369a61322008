/*
 * Places crystals and pillars from the beat map, then lines the track with tunnel segments, then
 * calls CreateEndWall. Crystal and pillar lanes come from a System.Random seeded with the track
 * seed. CreateTunnel walks PointsCreator.Points and accumulates arc length. Each time the length
 * since the last tunnel reaches the length stored for that tunnel's prefab, it queues an action on
 * ActionTimelineObj. That action instantiates the next prefab at the point, orients it by the
 * stored bitangent and normal, wires its spectrum observers and queues its removal.
 */
using System;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;

using UnityEngine;
using UnityEngine.Networking;

namespace MusicRacer.LevelModules
{
    public class RebornContentCreator : LevelContentGeneratorBase
    {
        /// <summary>
        /// Indexed together with TunnelLengths; a prefab index chosen for a tunnel is also used to
        /// look up its length.
        /// </summary>
        public LevelContentObj[] tunnel_prefabs;

        /// <summary>
        /// TunnelLengths[k] is the arc length that must follow a tunnel of prefab k before the next
        /// tunnel is placed, so it needs an entry for every prefab index.
        /// </summary>
        public double[] TunnelLengths;
        /// <summary>
        /// Extra arc length waited before placing a tunnel whose prefab differs from the one just
        /// placed.
        /// </summary>
        public float Spacer = 50f;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            System.Random _RND = new System.Random(PointsCreator.GetSeed());

            float lastCrystalCreation_sec = 0f;
            int prevLineIndex_crystal = 0;

            // No arks or decorations here; only crystals and pillars come from the beats.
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
            }

            CreateTunnel();
            CreateEndWall();
        }

        private void CreateTunnel()
        {
            Vector3d[] pts = PointsCreator.Points;
            int N = pts.Length;
            double wl = 0; // world length
            double st_wl = 0; // start tube

            int currTubeIndex = 0; 
            int currPrefabIndex = 0;


            for (int i = 1; i < N; i++)
            {
                // Point index i maps linearly to track time, the same way beat steps do: i = N - 1
                // gives the full track length.
                float tpos = (float)i / ((float)N - 1);
                float tpos_sec = tpos* TrackLengthInSec;

                wl += (pts[i] - pts[i - 1]).Magnitude;

                // E.g. with TunnelLengths[0] = 100 and both indices 0, the first tunnel goes at
                // the first point where accumulated length reaches 100.
                if (wl >= (st_wl + (TunnelLengths[currTubeIndex])))
                {
                    // When the next prefab differs, placement waits a further Spacer. E.g. with
                    // the previous tube of length 100 and Spacer 50, the next tunnel comes 150
                    // after it.
                    if ((currPrefabIndex != currTubeIndex) && (wl < (st_wl + (TunnelLengths[currTubeIndex]) + Spacer)))
                        continue;

                    // The loop variable i and currPrefabIndex change after this point; the closure
                    // captures these per-iteration copies instead.
                    int i_local = i;
                    int currPrefabIndex_local = currPrefabIndex;
                    ActionTimelineObj.Add(() => {
                        LevelContentObj tunnelObj = Instantiate(tunnel_prefabs[currPrefabIndex_local]);

                        ContentManager.AddObj(tunnelObj);

                        tunnelObj.CoordsGoComponent.Coords = this.Coords;
                        tunnelObj.CoordsGoComponent.PosInCoords = pts[i_local];

                        // Rotation is written to the transform directly rather than to
                        // RotationInCoords, using the precomputed bitangent and normal at this
                        // point.
                        tunnelObj.CoordsGoComponent.Tr.rotation = Quaternion.LookRotation(PointsCreator.Bitangents[i_local], PointsCreator.Normals[i_local]);

                        SoundUtils.ISpectrumObserver[] specs = tunnelObj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                        foreach (var sp in specs)
                        {
                            sp.SpectrumFlowMonoBeh = _spectrumFlow;
                        }

                        // Removal comes 3 s after the point's time; the tunnel appears 5 s before
                        // it. Unity's overloaded != skips an object that is already destroyed.
                        ActionTimelineObj.Add(() => {
                            if(tunnelObj != null)
                                Destroy(tunnelObj.gameObject);
                        }, tpos_sec + 3f);
                    }, tpos_sec - 5f);

                    st_wl = wl;

                    // The prefab just placed becomes the current tube, so its length governs the
                    // spacing to the next one. The following prefab is drawn from
                    // UnityEngine.Random, not _RND.
                    currTubeIndex = currPrefabIndex;
                    currPrefabIndex = UnityEngine.Random.Range(0, tunnel_prefabs.Length);
                }
            }
        }
    }
}
