/*
 * Ground piece that starts sinking once the observer is more than threshold units past it in z.
 * Destruction is scheduled 10 seconds out.
 */
using MathUtilsUnity;

using UnityEngine;


namespace MusicRacer.LevelModules.LevelContents
{
    public class Ground : LevelContentObj
    {
        public float threshold = 100f;
        public float outroDestroyTimer = 5f;
        public float outroLerpSpeed = 10f;

        private bool isOutro;

        void Update()
        {
            // The check reruns every frame, so Destroy is requested again on each frame after the
            // threshold is crossed.
            if (CoordsGoComponent.Coords.Observer.position.z - CoordsGoComponent.Tr.position.z > threshold)
            {
                Destroy(gameObject, 10);
                isOutro = true;
            }

            if (isOutro)
            {
                // The piece sinks at a constant outroLerpSpeed units per second.
                CoordsGoComponent.PosInCoords -= new Vector3d(0, outroLerpSpeed * Time.deltaTime, 0);
            }
        }
    }
}
