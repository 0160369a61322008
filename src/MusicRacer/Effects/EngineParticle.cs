/*
 * Controls engine exhaust particles. Each frame their start speed is set to the bound spectrum's
 * sum times multiplier, and CarColorSetter can set their renderer material colours by shader
 * property name.
 */
using UnityEngine;

using SoundUtils;

namespace MusicRacer.Effects
{
	public class EngineParticle : MonoBehaviour, ISpectrumObserver
    {
        SpectrumFlow _spectrumFlowMonoBeh;

        public float multiplier;

        private ParticleSystem particles;
        private ParticleSystem.MainModule p_mainModule;

        public SpectrumFlow SpectrumFlowMonoBeh { get { return _spectrumFlowMonoBeh; } set { _spectrumFlowMonoBeh = value; } }

        public void SetColor(string paramName, Color color)
        {
            // Reading .material gives this renderer its own material instance.
            ParticleSystemRenderer particleRenderer = GetComponent<ParticleSystemRenderer>();
            particleRenderer.material.SetColor(paramName, color);
        }

        void Awake()
        {
            particles = GetComponent<ParticleSystem>();
            if (particles != null)
            {
                // MainModule is a handle into the particle system, so setting startSpeed through
                // this stored copy changes the live system.
                p_mainModule = particles.main;
            }
        }

        void Update()
        {
            // Without a bound SpectrumFlow, or without a ParticleSystem, the speed stays as
            // authored.
            if (_spectrumFlowMonoBeh != null && particles != null)
            {
                p_mainModule.startSpeed = _spectrumFlowMonoBeh.spectrum_sum * multiplier;
            }
        }
	}
}
