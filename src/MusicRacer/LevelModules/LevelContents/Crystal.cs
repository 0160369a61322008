/*
 * Collectible level object. DestroyCrystal spawns a particle burst at the racer's content
 * detector, with its speed and colour driven by the racer's spectrum. It parents the burst to the
 * racer and then moves the crystal far below the level instead of destroying it.
 */
using MathUtilsUnity;

using MusicRacer.Characters;
using MusicRacer.Effects;
using MusicRacer.LevelModules;
using MusicRacer.Logic;

using UnityEngine;


namespace MusicRacer.LevelModules.LevelContents
{
    public class Crystal : LevelContentObj
    {
        public ParticleSystem effect_prefab;
        public float spectrumCoeff;

        public void DestroyCrystal(SplineRacer character)
        {
            ParticleSystem particle = Instantiate(effect_prefab);
            ParticleSystem.MainModule p_mainModule = particle.main;
            // Burst speed scales with the spectrum at the moment of pickup, so louder music throws
            // the particles faster.
            p_mainModule.startSpeedMultiplier = character.SpectrumFlowComponent.spectrum_sum * spectrumCoeff;
            particle.GetComponent<SpectrumColorReaction>().SpectrumFlowMonoBeh = character.SpectrumFlowComponent;

            particle.transform.position = character.ContentDetector.transform.position;
            particle.transform.rotation = character.ContentDetector.transform.rotation;
            // The burst is parented with its world pose kept, so it travels along with the racer.
            particle.transform.SetParent(character.transform, true);
            particle.gameObject.AddComponent<DestroyTimer>().lifetime = 3.0f;

            // Setting y to -9999999 in anchor coordinates hides the crystal without destroying its
            // GameObject.
            coordsGoComponent.PosInCoords = new Vector3d(0, -9999999f, 0);
        }
    }
}
