/*
 * Colours materials by the music. A smoothed value t follows the spectrum sum times tCoeff, and
 * the gradient evaluated at t, scaled by multiplier, is written to one shader colour property. The
 * colour goes either to TargetMaterial alone, or to the renderer's own material copies plus,
 * optionally, its shared material. The spectrum source can be assigned after start, as
 * SpectrumFlowBind and Crystal do.
 */
using UnityEngine;

using SoundUtils;

namespace MusicRacer.Effects
{
    public class SpectrumColorReaction : MonoBehaviour, ISpectrumObserver
    {
        [SerializeField] SpectrumFlow _spectrumFlowComponent;
        [SerializeField] Material targetMaterial;

        public Gradient gradient;
        public string colorName;
        public float lerpSpeed;
        public bool useSharedMaterial;
        public bool useTargetMaterial;
        public float tCoeff = 1;
        public float multiplier = 1;

        public Renderer Rend { get; private set; }

        public SpectrumFlow SpectrumFlowMonoBeh { get { return _spectrumFlowComponent; } set { _spectrumFlowComponent = value; } }

        public Material TargetMaterial { get { return targetMaterial; } set {  targetMaterial = value; } }

        private int colorID;
        private float t;

        private Material[] materials;
        private Material sharedMaterial;

        private void Awake()
        {
            Rend = GetComponent<Renderer>();
            // colorName must be set before Awake, because the property ID is cached here.
            colorID = Shader.PropertyToID(colorName);
        }

        private void Start()
        {
            // In target mode all renderer materials are skipped, and Update writes only to
            // TargetMaterial.
            if (useTargetMaterial)
                return;

            // .materials makes per-renderer copies; sharedMaterial changes every user of that
            // asset, so it is taken before the copies replace it on the renderer.
            if (useSharedMaterial)
            {
                // The shared material is taken before reading .materials, because that read
                // replaces the renderer's materials with per-renderer copies. Writing to the
                // shared material changes every object that uses that asset.
                sharedMaterial = Rend.sharedMaterial;
            }
            materials = Rend.materials;

            if (SpectrumFlowMonoBeh != null)
            {
                // t starts at the current value, so the colour does not ease in from 0.
                t = SpectrumFlowMonoBeh.spectrum_sum * tCoeff;
            }

            SetColor();
        }

        void Update()
        {
            if (SpectrumFlowMonoBeh != null)
            {
                // With lerpSpeed 5 at 60 fps, about 8% of the gap closes each frame.
                // Gradient.Evaluate clamps t to 0..1, so any sum above 1/tCoeff shows the end
                // colour.
                t = Mathf.Lerp(t, SpectrumFlowMonoBeh.spectrum_sum * tCoeff, lerpSpeed * Time.deltaTime);

                if (useTargetMaterial)
                {
                    SetColor();
                    return;
                }

                // Outside target mode, colours update only when a Renderer was found in Awake.
                if (Rend != null)
                {
                    SetColor();
                }
            }
        }

        private void SetColor()
        {
            if (useTargetMaterial)
            {
                TargetMaterial.SetColor(colorID, gradient.Evaluate(t) * multiplier);
            }
            else
            {
                if (materials != null)
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetColor(colorID, gradient.Evaluate(t) * multiplier);
                    }
                }
                if (useSharedMaterial)
                {
                    sharedMaterial.SetColor(colorID, gradient.Evaluate(t) * multiplier);
                }
            }
        }
    }
}
