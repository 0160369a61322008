using System;
using System.Threading.Tasks;
using FMOD;

namespace SoundUtils
{
    /// <summary>
    /// Offline analysis of a whole decoded track: per-window spectra and loudness, and beat maps
    /// (onsets) of a band of the spectrum.
    /// </summary>
    public static class TrackAnalyzer
    {
        /// <summary>
        /// Magic: a Hann window, with the amplitudes scaled back up so a full-scale sine reads 1.
        /// </summary>
        public enum FFTWindowing
        {
            Magic
        }

        private const int ThresholdRadius = 10;
        private const float LocalWeight = 1.5f;
        private const float GlobalWeight = 0.5f;

        /// <summary>
        /// Spreads windowCount windows of frameSize samples (a power of two) evenly over the
        /// track, window w centred on sample w × length / windowCount, channels mixed. Gives each
        /// window's amplitude spectrum (frameSize / 2 + 1 bins) and its RMS loudness. The windows
        /// are worked on by up to maxThreads threads.
        /// </summary>
        public static void AnalyzeTrack(Sound sound, int frameSize, FFTWindowing windowing, uint windowCount, int maxThreads,
            out float[][] spectrums, out float[] amplitudes)
        {
            float[] mono = ReadMono(sound);
            var spectra = new float[windowCount][];
            var loudness = new float[windowCount];
            Parallel.For(0, (int)windowCount, new ParallelOptions { MaxDegreeOfParallelism = maxThreads }, w =>
            {
                long start = (long)w * mono.Length / windowCount - frameSize / 2;
                var re = new double[frameSize];
                var im = new double[frameSize];
                double energy = 0;
                for (int i = 0; i < frameSize; i++)
                {
                    long j = start + i;
                    double s = j >= 0 && j < mono.Length ? mono[j] : 0.0;
                    energy += s * s;
                    re[i] = s * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / frameSize));
                }
                Fft(re, im);
                var spectrum = new float[frameSize / 2 + 1];
                for (int k = 0; k < spectrum.Length; k++)
                {
                    spectrum[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 4 / frameSize);
                }
                spectra[w] = spectrum;
                loudness[w] = (float)Math.Sqrt(energy / frameSize);
            });
            spectrums = spectra;
            amplitudes = loudness;
        }

        /// <summary>
        /// Onset strength per window in bins fromBin..toBin (inclusive): the band's spectral flux
        /// (the summed rises of its bins since the previous window), kept only at its local peaks
        /// above a threshold made of the flux around it and the track's mean flux, minus that
        /// threshold. Above 0 on a beat, 0 elsewhere.
        /// </summary>
        public static void GetBeatmap(float[][] spectrums, int fromBin, int toBin, out float[] beatmap)
        {
            int n = spectrums.Length;
            var flux = new float[n];
            float total = 0f;
            for (int w = 1; w < n; w++)
            {
                for (int b = fromBin; b <= toBin; b++)
                {
                    flux[w] += Math.Max(0f, spectrums[w][b] - spectrums[w - 1][b]);
                }
                total += flux[w];
            }
            float globalMean = total / Math.Max(1, n);
            beatmap = new float[n];
            for (int w = 1; w < n - 1; w++)
            {
                int from = Math.Max(0, w - ThresholdRadius);
                int to = Math.Min(n - 1, w + ThresholdRadius);
                float local = 0f;
                for (int i = from; i <= to; i++)
                {
                    local += flux[i];
                }
                float threshold = LocalWeight * local / (to - from + 1) + GlobalWeight * globalMean;
                if (flux[w] > threshold && flux[w] > flux[w - 1] && flux[w] >= flux[w + 1])
                {
                    beatmap[w] = flux[w] - threshold;
                }
            }
        }

        private static float[] ReadMono(Sound sound)
        {
            sound.getFormat(out SOUND_TYPE type, out SOUND_FORMAT format, out int channels, out int bits);
            sound.getLength(out uint length, TIMEUNIT.PCM);
            int bytes = bits / 8;
            var data = new byte[length * channels * bytes];
            sound.seekData(0);
            sound.readData(data, out uint read);
            var mono = new float[length];
            for (int i = 0; i < mono.Length; i++)
            {
                for (int c = 0; c < channels; c++)
                {
                    mono[i] += Sample(data, (i * channels + c) * bytes, format) / channels;
                }
            }
            return mono;
        }

        private static float Sample(byte[] data, int at, SOUND_FORMAT format)
        {
            switch (format)
            {
                case SOUND_FORMAT.PCM8:
                    return (sbyte)data[at] / 128f;
                case SOUND_FORMAT.PCM16:
                    return BitConverter.ToInt16(data, at) / 32768f;
                case SOUND_FORMAT.PCM24:
                    return (data[at] << 8 | data[at + 1] << 16 | data[at + 2] << 24) / 2147483648f;
                case SOUND_FORMAT.PCM32:
                    return BitConverter.ToInt32(data, at) / 2147483648f;
                case SOUND_FORMAT.PCMFLOAT:
                    return BitConverter.ToSingle(data, at);
                default:
                    throw new ArgumentException("Unsupported sample format " + format);
            }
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
