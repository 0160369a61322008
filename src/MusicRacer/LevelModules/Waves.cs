/*
 * Drives a wave material from the music. Two heights follow the spectrum sum plus heiMin at
 * separate rates and go to _HeiMult0 and _HeiMult1. The anchored z position, folded into 0..1024,
 * goes to _ZOffset.
 */
using MusicRacer.Managers;
using MathUtilsUnity;


using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MusicRacer.LevelModules
{
    public class Waves : MonoBehaviour, SoundUtils.ISpectrumObserver
    {
        public CoordinatesAnchor.CoordsTr coordsGo;
        public MeshRenderer mr;

        public float heiMin = 0.5f;
        public float smooth0;
        public float smooth1;

        private float targSum;
        private float currSum0;
        private float currSum1;

        public SoundUtils.SpectrumFlow SpectrumFlowMonoBeh { get; set; }

        void Update()
        {
            if (mr != null)
            {
                // SpectrumFlowMonoBeh must be assigned whenever mr is set.
                targSum = SpectrumFlowMonoBeh.spectrum_sum;
                currSum0 = Mathf.Lerp(currSum0, heiMin + targSum, smooth0 * Time.deltaTime);
                currSum1 = Mathf.Lerp(currSum1, heiMin + targSum, smooth1 * Time.deltaTime);

                mr.material.SetFloat("_HeiMult0", currSum0);
                mr.material.SetFloat("_HeiMult1", currSum1);
                // PingPong bounces z between 0 and 1024; for example, 1500 gives 548, which keeps
                // the float offset small.
                mr.material.SetFloat("_ZOffset", (float)Mathd.PingPong(coordsGo.PosInCoords.z, 1024));
            }
        }
    }
}
