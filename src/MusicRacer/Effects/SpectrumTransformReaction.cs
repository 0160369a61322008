/*
 * Spins this transform with the music. Each frame a target rotation advances by spectrum sum times
 * coeff degrees per second around axis, and the actual rotation blends toward it.
 */
using UnityEngine;

using SoundUtils;

namespace MusicRacer.Effects
{
    public class SpectrumTransformReaction : MonoBehaviour, ISpectrumObserver
    {
        public SpectrumFlow SpectrumFlowMonoBeh { get; set; }

        public float coeff;
        public float smooth = 0.1f;
        public Vector3 axis;
        public bool randRotationDirection;

        private Transform tr;
        private float sign = 1;
        private Quaternion targRotation;

        void Awake()
        {
            tr = transform;
            if (randRotationDirection)
            {
                // Random.Range with int arguments excludes 2, so each object has an even chance of
                // spinning the other way.
                if (Random.Range(0, 2) == 0)
                    sign = -1;
            }
        }

        // Use this for initialization
        void Start()
        {
            targRotation = tr.rotation;   
        }

        // Update is called once per frame
        void Update()
        {
            if (SpectrumFlowMonoBeh == null)
            {
                return;
            }

            float _spectrum_sum = SpectrumFlowMonoBeh.spectrum_sum;

            // Multiplying on the right applies axis in the target's local frame.
            targRotation *= Quaternion.AngleAxis(_spectrum_sum * coeff * sign * Time.deltaTime, axis);

            // smooth is a fixed fraction per frame, not scaled by time, so the lag depends on the
            // frame rate.
            tr.rotation = Quaternion.Lerp(tr.rotation, targRotation, smooth);
        }
    }
}
