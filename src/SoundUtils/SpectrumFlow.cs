using UnityEngine;

namespace SoundUtils
{
    /// <summary>
    /// The live spectrum of the level's music: each frame spectrum_sum is the sum of the playing
    /// channel's spectrum, 0 while the music is paused or silent.
    /// </summary>
    public class SpectrumFlow : MonoBehaviour
    {
        public float spectrum_sum;

        private readonly float[] _spectrum = new float[1024];
        private AudioPlayer _player;

        /// <summary>
        /// Hooks the AudioPlayer of the level scene; its current channel is read each frame.
        /// </summary>
        public void Init()
        {
            _player = FindObjectOfType<AudioPlayer>();
        }

        void Update()
        {
            spectrum_sum = 0f;
            if (_player == null)
            {
                return;
            }
            _player.ChannelObj.getSpectrum(_spectrum);
            foreach (float band in _spectrum)
            {
                spectrum_sum += band;
            }
        }
    }
}
