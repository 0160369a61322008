/*
 * Scales this transform with the music. Each frame the target scale is the base scale plus axis
 * times spectrum sum times coeff, and the local scale eases toward it.
 */
using UnityEngine;

using SoundUtils;

namespace MusicRacer.Effects
{
    public class SpectrumScaleReaction : MonoBehaviour, ISpectrumObserver
    {
        [SerializeField] SpectrumFlow _spectrumFlowMonoBeh;

        public float coeff;
        public float smooth = 0.1f;
        public Vector3 axis;

        Transform tr;
        Vector3 baseScale;
        Vector3 targScale;

        public SpectrumFlow SpectrumFlowMonoBeh { get { return _spectrumFlowMonoBeh; } set { _spectrumFlowMonoBeh = value; } }


        void Awake()
        {
            tr = transform;
        }

        // Use this for initialization
        void Start()
        {
            // The base scale is read at Start, so whatever scale the object has then becomes its
            // rest pose.
            baseScale = tr.localScale;
        }

        // Update is called once per frame
        void Update()
        {
            if (SpectrumFlowMonoBeh == null)
            {
                return;
            }

            float _spectrum_sum = SpectrumFlowMonoBeh.spectrum_sum;

            targScale = baseScale + axis * _spectrum_sum * coeff;

            // With smooth 0.1 at 60 fps, only about 0.17% of the gap closes each frame.
            tr.localScale = Vector3.Lerp(tr.localScale, targScale, smooth * Time.deltaTime);
        }
    }
}
