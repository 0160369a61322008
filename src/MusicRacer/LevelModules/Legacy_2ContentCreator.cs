/*
 * Turns the beat map into scheduled track content. PreGenerateContent walks BeatMap once and maps
 * each step to a track fraction t and a time t_sec. For steps outside the dead zone at both ends,
 * it places crystals and occasional pillars on lanes drawn from a System.Random seeded by
 * PointsCreator.GetSeed(), arks on beats above half the map's maximum, and hedra decorations on
 * beats above a fifth of it. CreateArk and CreateDecorations build nothing at once. Each adds an
 * action to ActionTimelineObj that later instantiates the prefab, registers it with
 * ContentManager, places it from PointsCreator's frame at t, wires its spectrum observers to
 * _spectrumFlow and queues its own removal.
 */
using System;
using MathUtilsUnity;
using MusicRacer.LevelModules.LevelContents;

using UnityEngine;
using UnityEngine.Networking;

namespace MusicRacer.LevelModules
{
    public class Legacy_2ContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj ark0_prefab;
        public LevelContentObj hedra_prefab;

        /// <summary>
        /// Upper bound of the distance from the track point at which a hedra is placed; the lower
        /// bound is the new instance's own radius.
        /// </summary>
        public float hedraMaxRadius;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            // Seeded from the track, so the same seed and beat map give the same crystal and
            // pillar lanes; the ark and hedra helpers draw from UnityEngine.Random instead.
            System.Random _RND = new System.Random(PointsCreator.GetSeed());
            // Reference for the ark and decoration thresholds; e.g. with a maximum of 10, a beat
            // of 6 gets both and a beat of 3 only a decoration.
            float BeatMapMax = Mathf.Max(BeatMap);

            float lastCrystalCreation_sec = 0f;
            int prevLineIndex_crystal = 0;

            for (int step = 0; step < BeatMap.Length; step++)
            {
                // Step 0 gives t = 0 and the last step t = 1; with 101 steps and a 200 s track,
                // step 50 gives t = 0.5 and t_sec = 100.
                float t = (float)step / (BeatMap.Length - 1);
                float t_sec = t * TrackLengthInSec;

                // Steps within deadZone seconds of either end place nothing, not even arks or
                // decorations.
                if (t_sec <= deadZone || t_sec >= (TrackLengthInSec - deadZone))
                    continue;

                // Crystal
                if ((BeatMap[step]) > 0)
                {
                    // Defaults to the previous lane, so prevLineIndex_crystal is left unchanged
                    // when no crystal is placed.
                    int lineIndex = prevLineIndex_crystal;

                    // Beats closer than 0.2 s to the last crystal get no new crystal.
                    if (t_sec - lastCrystalCreation_sec > 0.2f)
                    {
                        if ((t_sec - lastCrystalCreation_sec) > 0.2f)
                        {
                            // Each try keeps the last of ten draws, and the while loop retries
                            // until the lane is at most one away from the previous lane; e.g. with
                            // five lanes and a previous lane of 2, only 1, 2 or 3 pass.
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

                        // Pillars are considered only where the normal's z is below 0.3, then with
                        // a 1 in 5 chance from _RND, and always on a lane other than the
                        // crystal's.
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

                // ARK
                if (BeatMap[step] > (BeatMapMax * 0.5f))
                {
                    CreateArk(t, t_sec, 0f);
                }

                if (BeatMap[step] > (BeatMapMax * 0.2f))
                {
                    CreateDecorations(t, t_sec);
                }
            }

            CreateEndWall();
        }

        private void CreateDecorations(float t, float t_sec)
        {
            // The hedra appears 3 s before its beat time, and its removal is queued for 0.75 s
            // after it.
            ActionTimelineObj.Add(() => {
                LevelContentObj newHedra = Instantiate(hedra_prefab);

                ContentManager.AddObj(newHedra);

                // Objects whose beat falls within 16 dead zones of the end are never removed; e.g.
                // with a 200 s track and deadZone 2, only beats before 168 s get a destruction.
                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newHedra.gameObject);
                    }, t_sec + 0.75f);
                }

                newHedra.CoordsGoComponent.Coords = this.Coords;
                var bt = PointsCreator.GetBitangent(t);
                var nor = PointsCreator.GetNormal(t);
                newHedra.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(bt, nor);
                var point = PointsCreator.GetPoint(t);
                // Rotates the right vector by a random angle about z and scales it by a random
                // radius, which puts the hedra on a ring around the track point.
                newHedra.CoordsGoComponent.PosInCoords = point + (Quaternion.Euler(0, 0, UnityEngine.Random.value * 360) * Vector3d.right) * UnityEngine.Random.Range(newHedra.radius, hedraMaxRadius);

                SoundUtils.ISpectrumObserver[] specs = newHedra.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 3f);
        }

        private void CreateArk(float t, float t_sec, float offset)
        {
            // The ark appears 6 s before its beat and is removed 1.5 s after it. The offset moves
            // it along the tangent; every call here passes 0.
            ActionTimelineObj.Add(() => {

                LevelContentObj newArk = Instantiate(ark0_prefab);

                ContentManager.AddObj(newArk);

                if (t_sec < TrackLengthInSec - deadZone * 16f)
                {
                    ActionTimelineObj.Add(() => {
                        Destroy(newArk.gameObject);
                    }, t_sec + 1.5f);
                }

                newArk.CoordsGoComponent.Coords = this.Coords;
                newArk.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;
                var bt = PointsCreator.GetBitangent(t);
                var nor = PointsCreator.GetNormal(t);
                // Forward follows the bitangent and up follows the normal, the same frame the
                // hedra use.
                newArk.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(bt, nor);

                SoundUtils.ISpectrumObserver[] specs = newArk.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();

                foreach (var sp in specs)
                {
                    sp.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 6.0f);
        }
    }
}
