// Stand-in for FMOD's DSP: the FFT unit, whose spectrum data is the current spectrum of what the channel it is added to plays.
using System;
using System.Runtime.InteropServices;

namespace FMOD
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DSP_PARAMETER_FFT
    {
        public int length;
        public int numchannels;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DSPData.MaxChannels)]
        internal IntPtr[] buffers;

        public float[][] spectrum
        {
            get
            {
                var channels = new float[numchannels][];
                for (int c = 0; c < numchannels; c++)
                {
                    channels[c] = new float[length];
                    Marshal.Copy(buffers[c], channels[c], 0, length);
                }
                return channels;
            }
        }
    }

    internal sealed class DSPData
    {
        internal const int MaxChannels = 32;
        internal const int WindowSize = 2048;
        internal ChannelData Channel;
        internal IntPtr Parameter;
        internal readonly IntPtr[] Buffers = new IntPtr[MaxChannels];
    }

    public struct DSP
    {
        internal readonly DSPData data;

        internal DSP(DSPData data)
        {
            this.data = data;
        }

        /// <summary>
        /// SPECTRUMDATA: a DSP_PARAMETER_FFT, per channel of the sound the amplitude of each of the window's bins
        /// (the second half mirrors the first) over the last WindowSize samples the channel played, Hann window,
        /// volume applied; all zeros while it is paused, stopped or finished. The memory stays the unit's until release.
        /// </summary>
        public RESULT getParameterData(int index, out IntPtr data, out uint length)
        {
            data = IntPtr.Zero;
            length = 0;
            if (this.data == null || index != (int)DSP_FFT.SPECTRUMDATA)
            {
                return this.data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.ERR_INVALID_PARAM;
            }
            var fft = new DSP_PARAMETER_FFT
            {
                length = DSPData.WindowSize,
                numchannels = this.data.Channel?.Sound.Channels ?? 0,
                buffers = this.data.Buffers
            };
            for (int c = 0; c < fft.numchannels; c++)
            {
                if (fft.buffers[c] == IntPtr.Zero)
                {
                    fft.buffers[c] = Marshal.AllocHGlobal(DSPData.WindowSize * sizeof(float));
                }
                // The spectrum is worked out afresh on each call from the channel's current
                // position, whereas FMOD's unit fills it in as the mixer processes audio.
                Marshal.Copy(Spectrum(this.data.Channel, c), 0, fft.buffers[c], DSPData.WindowSize);
            }
            length = (uint)Marshal.SizeOf<DSP_PARAMETER_FFT>();
            if (this.data.Parameter == IntPtr.Zero)
            {
                this.data.Parameter = Marshal.AllocHGlobal((int)length);
            }
            Marshal.StructureToPtr(fft, this.data.Parameter, false);
            data = this.data.Parameter;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            foreach (IntPtr buffer in data.Buffers)
            {
                Marshal.FreeHGlobal(buffer);
            }
            Marshal.FreeHGlobal(data.Parameter);
            Array.Clear(data.Buffers);
            data.Parameter = IntPtr.Zero;
            data.Channel = null;
            return RESULT.OK;
        }

        private static float[] Spectrum(ChannelData channel, int c)
        {
            int size = DSPData.WindowSize;
            var spectrum = new float[size];
            if (!channel.Audible)
            {
                return spectrum;
            }
            int channels = channel.Sound.Channels;
            long end = (long)channel.Position;
            var re = new double[size];
            var im = new double[size];
            for (int i = 0; i < size; i++)
            {
                long frame = end - size + i;
                if (frame >= 0)
                {
                    // The Hann window here is fixed, unlike FMOD's FFT unit, which defaults to a
                    // Hamming window and lets its window type and size be set.
                    re[i] = channel.Sound.Samples[frame * channels + c] * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / size));
                }
            }
            Fft(re, im);
            for (int k = 0; k < size; k++)
            {
                spectrum[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 4 / size * channel.Volume);
            }
            return spectrum;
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
