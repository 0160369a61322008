// Stand-in for FMOD's Channel: a virtual voice whose position moves with the engine's unscaled clock while it plays, with a live spectrum of what it plays.
using System;
using UnityEngine;

namespace FMOD
{
    internal sealed class ChannelData
    {
        internal readonly SoundData Sound;
        internal double StartPcm;
        internal float StartTime;
        internal bool Paused;
        internal bool Stopped;
        internal float Volume = 1f;

        internal ChannelData(SoundData sound, bool paused)
        {
            Sound = sound;
            Paused = paused;
            StartTime = Time.unscaledTime;
        }

        internal double Position => Paused || Stopped ? StartPcm : Math.Min(Sound.Length, StartPcm + (Time.unscaledTime - StartTime) * (double)Sound.Rate);

        internal void Restart(double pcm)
        {
            StartPcm = Math.Min(pcm, Sound.Length);
            StartTime = Time.unscaledTime;
        }
    }

    public struct Channel
    {
        private readonly ChannelData data;

        internal Channel(ChannelData data)
        {
            this.data = data;
        }

        private bool Valid => data?.Sound.Samples != null;

        private RESULT Result => Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public RESULT setPaused(bool paused)
        {
            if (Valid && paused != data.Paused)
            {
                data.Restart(data.Position);
                data.Paused = paused;
            }
            return Result;
        }

        public RESULT getPaused(out bool paused)
        {
            paused = Valid && data.Paused;
            return Result;
        }

        public RESULT isPlaying(out bool isplaying)
        {
            isplaying = Valid && !data.Stopped && data.Position < data.Sound.Length;
            return Result;
        }

        public RESULT setPosition(uint position, TIMEUNIT postype)
        {
            if (Valid)
            {
                data.Restart(data.Sound.FromUnit(position, postype));
            }
            return Result;
        }

        public RESULT getPosition(out uint position, TIMEUNIT postype)
        {
            position = Valid ? data.Sound.ToUnit(data.Position, postype) : 0;
            return Result;
        }

        public RESULT setVolume(float volume)
        {
            if (Valid)
            {
                data.Volume = volume;
            }
            return Result;
        }

        public RESULT stop()
        {
            if (Valid)
            {
                data.Restart(data.Position);
                data.Stopped = true;
            }
            return Result;
        }

        /// <summary>
        /// Stand-in member (FMOD gives this through an FFT DSP): fills spectrum with the amplitude of each band of
        /// the last 2 × spectrum.Length samples the channel played (Hann window, channels mixed, volume applied);
        /// all zeros while paused, stopped or finished. spectrum.Length must be a power of two.
        /// </summary>
        public RESULT getSpectrum(float[] spectrum)
        {
            Array.Clear(spectrum);
            isPlaying(out bool playing);
            if (!playing || data.Paused)
            {
                return Result;
            }
            int size = spectrum.Length * 2;
            int channels = data.Sound.Channels;
            long end = (long)data.Position;
            var re = new double[size];
            var im = new double[size];
            for (int i = 0; i < size; i++)
            {
                long frame = end - size + i;
                if (frame >= 0)
                {
                    double sum = 0;
                    for (int c = 0; c < channels; c++)
                    {
                        sum += data.Sound.Samples[frame * channels + c];
                    }
                    re[i] = sum / channels * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / size));
                }
            }
            Fft(re, im);
            for (int k = 0; k < spectrum.Length; k++)
            {
                spectrum[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 4 / size * data.Volume);
            }
            return RESULT.OK;
        }

        private static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                for (int k = 0; k < len / 2; k++)
                {
                    double wr = Math.Cos(-2 * Math.PI * k / len);
                    double wi = Math.Sin(-2 * Math.PI * k / len);
                    for (int a = k; a < n; a += len)
                    {
                        int b = a + len / 2;
                        double xr = re[b] * wr - im[b] * wi;
                        double xi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - xr;
                        im[b] = im[a] - xi;
                        re[a] += xr;
                        im[a] += xi;
                    }
                }
            }
        }
    }
}
