/*
 * Builds a level of lane crystals, occasional pillars, arches on strong beats and an end wall.
 * Lanes come from a Random seeded by PointsCreator. Beats inside the live part of the track that
 * exceed half the peak of the beat map also call CreateArk. CreateArk schedules an arch to spawn 6
 * s ahead on ActionTimelineObj and, away from the end, to be removed 12 s after the beat.
 */
using MusicRacer.LevelModules.LevelContents;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class HorizonContentCreator : LevelContentGeneratorBase
    {
        public LevelContentObj ark0_prefab;
        public LevelContentObj ark1_prefab;
        public LevelContentObj ark2_prefab;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();
            System.Random rnd = new System.Random(PointsCreator.GetSeed());
            // Peak beat value, used for the arch threshold below.
            float maxVal = Mathf.Max(BeatMap);
            int currInd = 0;
            float prevT_sec = 0f;
            for (int i = 0; i < BeatMap.Length; ++i)
            {
                // A 0–1 fraction of the track: index 250 of 501 entries gives 0.5.
                float t_local = (float)i / (float)(BeatMap.Length - 1);
                float t_sec = t_local * TrackLengthInSec;
                if (t_sec > deadZone && t_sec < TrackLengthInSec - deadZone)
                {
                    if (BeatMap[i] > 0)
                    {
                        // Starting from the current lane means a beat too close to the last
                        // crystal leaves the lane unchanged.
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
                            prevT_sec = t_sec;
                            // A pillar needs both a path normal with z below 0.3 and a one-in-five
                            // draw from rnd.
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
                    }
                    // Checked for any beat in the live part of the track: with a peak of 10,
                    // values above 5 add an arch.
                    if (BeatMap[i] > maxVal * 0.5f)
                    {
                        CreateArk(t_local, t_sec,0f);
                    }
                }
            }
            CreateEndWall();
        }

        /// <summary>
        /// offset shifts the arch along the path tangent; the only call here passes 0.
        /// </summary>
        void CreateArk(float t, float t_sec, float offset)
        {
            ActionTimelineObj.Add(() =>
            {
                LevelContentObj ark = ark0_prefab;
                // Draws from 0 to 99, so ark1_prefab comes up for 33 of 100 values and ark0_prefab
                // otherwise. The draw uses UnityEngine.Random, not the seeded rnd.
                if (Random.Range(0, 100) < 33)
                {
                    ark = ark1_prefab;
                }
                LevelContentObj obj = GameObject.Instantiate(ark);
                ContentManager.AddObj(obj);
                // Arches within 16 deadZones of the track end are never removed here.
                if (t_sec < (TrackLengthInSec - deadZone * 16f))
                {
                    ActionTimelineObj.Add(() => { GameObject.Destroy(obj.gameObject); }, t_sec + 12f);
                }
                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;
                Vector3 bitangent = (Vector3)PointsCreator.GetBitangent(t);
                Vector3 normal = (Vector3)PointsCreator.GetNormal(t);
                // Forward follows the path bitangent and up follows the path normal, so the arch
                // tilts with the track.
                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(bitangent, normal);
                foreach (SoundUtils.ISpectrumObserver obs in obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>())
                {
                    obs.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - 6.0f);
        }

    }

}
