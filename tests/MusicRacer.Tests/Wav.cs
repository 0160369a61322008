/*
 * Builds 16-bit mono PCM WAV files at 44100 Hz for the race tests. ClickTrack fills a silent
 * buffer with short noise bursts at the given times and passes it to Write, which adds the 44-byte
 * RIFF header and returns the path.
 */
using System;
using System.IO;

namespace MusicRacer.Tests
{
    /// <summary>
    /// Writes 16-bit mono WAV files for the tests, such as a short click at each given second over silence.
    /// </summary>
    public static class Wav
    {
        public const int Rate = 44100;

        public static string ClickTrack(string path, float seconds, params float[] clicks)
        {
            var samples = new short[(int)(seconds * Rate)];
            // The fixed seed makes every generated file identical from run to run.
            var random = new Random(1);
            foreach (float click in clicks)
            {
                int start = (int)(click * Rate);
                // Each click lasts Rate / 30 = 1470 samples and fades linearly to zero; any click
                // past the end of the buffer is cut off.
                for (int i = 0; i < Rate / 30 && start + i < samples.Length; i++)
                    samples[start + i] = (short)(random.Next(-20000, 20000) * (1 - i / (Rate / 30f)));
            }
            return Write(path, samples);
        }

        public static string Write(string path, short[] samples)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray());
                // RIFF size is 36 plus the data bytes; for example, 20 seconds gives 882000
                // samples, so 1764000 bytes plus 36.
                w.Write(36 + samples.Length * 2);
                w.Write("WAVEfmt ".ToCharArray());
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(Rate);
                // The byte rate is Rate * 2 and the block align is 2, because one mono sample
                // takes two bytes.
                w.Write(Rate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write("data".ToCharArray());
                w.Write(samples.Length * 2);
                foreach (short s in samples)
                    w.Write(s);
            }
            return path;
        }
    }
}
