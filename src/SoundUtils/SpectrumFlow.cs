using System;
using System.Runtime.InteropServices;
using FMOD;
using FMODUnity;
using UnityEngine;

namespace SoundUtils
{
    /// <summary>
    /// The live spectrum of the level's music: each frame spectrum_sum is the sum of the playing
    /// channel's spectrum, from an FFT unit on the channel, averaged over its channels; 0 while the
    /// music is paused or silent.
    /// </summary>
    public class SpectrumFlow : MonoBehaviour
    {
        public float spectrum_sum;

        private AudioPlayer _player;
        private DSP _fft;

        /// <summary>
        /// Hooks the AudioPlayer of the level scene and adds an FFT unit to its channel.
        /// </summary>
        public void Init()
        {
            _player = FindObjectOfType<AudioPlayer>();
            RuntimeManager.Instance.coreSystem.createDSPByType(DSP_TYPE.FFT, out _fft);
            _player.ChannelObj.addDSP(0, _fft);
        }

        void Update()
        {
            spectrum_sum = 0f;
            if (_player == null)
            {
                return;
            }
            _fft.getParameterData((int)DSP_FFT.SPECTRUMDATA, out IntPtr data, out uint length);
            var fft = Marshal.PtrToStructure<DSP_PARAMETER_FFT>(data);
            float[][] spectrum = fft.spectrum;
            // The second half of each channel's window mirrors the first.
            for (int c = 0; c < fft.numchannels; c++)
            {
                for (int k = 0; k < fft.length / 2; k++)
                {
                    spectrum_sum += spectrum[c][k] / fft.numchannels;
                }
            }
        }

        void OnDestroy()
        {
            _fft.release();
        }
    }
}
