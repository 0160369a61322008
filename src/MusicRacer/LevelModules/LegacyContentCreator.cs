/*
 * Builds a level of lane crystals, occasional pillars, rings on strong beats and an end wall.
 * PreGenerateContent walks the beat map with a Random seeded from PointsCreator to choose crystal
 * lanes. For beats in the live part of the track above half the map's peak, it calls CreateRing.
 * CreateRing schedules a ring on ActionTimelineObj at the beat's path point, rolled by a random
 * angle.
 */
using MusicRacer.LevelModules.LevelContents;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class LegacyContentCreator : LevelContentGeneratorBase
    {
        /// <summary>
        /// The single prefab instanced for every ring.
        /// </summary>
        public LevelContentObj ring_prefab;
        public override void PreGenerateContent()
        {
            base.PreGenerateContent();
            System.Random rnd = new System.Random(PointsCreator.GetSeed());
            // Peak beat value; rings go on beats above half of it.
            float maxVal = Mathf.Max(BeatMap);
            int currInd = 0;
            float prevT_sec = 0;
            for (int i = 0; i < BeatMap.Length; ++i)
            {
                float t_local = (float)i / (float)(BeatMap.Length - 1);
                float t_sec = t_local * TrackLengthInSec;
                // deadZone seconds at both ends get no content at all.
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
                                // Only the tenth draw survives, yet all ten advance rnd, so later
                                // lanes depend on this count.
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
                            if (PointsCreator.GetNormal(t_local).z < 0.3f && rnd.Next(0, 5) == 0)
                            {
                                int secondInd = rnd.Next(0, lines.Length);
                                while (secondInd == nextInd)
                                {
                                    secondInd = rnd.Next(0, lines.Length);
                                }
                                // The pillar lane is redrawn until it differs from the crystal
                                // lane of the same beat.
                                CreatePillar(t_local, t_sec, lines[secondInd]);
                            }
                        } 
                        {
                            currInd = nextInd;
                        }
                    }

                    // With a peak of 6, beats above 3 get a ring.
                    if (BeatMap[i] > maxVal * 0.5f)
                    {
                        CreateRing(t_local, t_sec);
                    }
                }
            }
            CreateEndWall();
        }

        /// <summary>
        /// Rings appear delta seconds early and are removed twice delta after their beat, except
        /// near the track end.
        /// </summary>
        void CreateRing(float t, float t_sec)
        {
            float delta = 5.0f;
            ActionTimelineObj.Add(() =>
            {
                LevelContentObj ring = ring_prefab;
                LevelContentObj obj = GameObject.Instantiate(ring);
                ContentManager.AddObj(obj);
                // Rings within 16 deadZones of the end are never removed here: with a 200 s track
                // and deadZone 2, that is from 168 s on.
                if (t_sec < (TrackLengthInSec - deadZone * 16f))
                {
                    ActionTimelineObj.Add(() => { GameObject.Destroy(obj.gameObject); }, t_sec + delta * 2f);
                }
                obj.CoordsGoComponent.Coords = Coords;
                // Named tangent but holds the bitangent, used as the ring's forward axis and as
                // its roll axis.
                MathUtilsUnity.Vector3d tangent = PointsCreator.GetBitangent(t);
                // Spins the path normal about the bitangent by a random 0 to 100 degrees,
                // converted to radians with π/180. A value of 0.45 gives 45°, about 0.785 rad, so
                // each ring gets its own roll.
                Vector3 normal = (Vector3)(MathUtilsUnity.QuaternionD.AngleAxis(UnityEngine.Random.value * 100f * (System.Math.PI / 180.0), tangent) * PointsCreator.GetNormal(t));
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t);
                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation((Vector3)tangent, normal);
                foreach (SoundUtils.ISpectrumObserver obs in obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>())
                {
                    obs.SpectrumFlowMonoBeh = _spectrumFlow;
                }
            }, t_sec - delta);
        }
    }

}
