// Stand-in for FMOD's codecs: WAV by its own reader (its PCM kept as it is), MP3 through NLayer, Ogg Vorbis through NVorbis, all to float PCM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NLayer;
using NVorbis;

namespace FMOD
{
    internal static class Decoder
    {
        internal static SoundData Decode(string path)
        {
            byte[] head = new byte[4];
            using (var file = File.OpenRead(path))
            {
                file.ReadExactly(head);
            }
            string tag = Encoding.ASCII.GetString(head);
            if (tag == "RIFF")
            {
                return Wav(File.ReadAllBytes(path));
            }
            if (tag == "OggS")
            {
                using var ogg = new VorbisReader(path);
                return ReadAll(ogg.Channels, ogg.SampleRate, ogg.ReadSamples, SOUND_TYPE.OGGVORBIS);
            }
            if (tag.StartsWith("ID3") || (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0))
            {
                return Mp3(path);
            }
            throw new InvalidDataException("Unknown audio format: " + path);
        }

        /// <summary>
        /// Decodes with NLayer, then drops the encoder delay and padding that a LAME/FFmpeg
        /// Xing/Info header gives (plus the decoder's 529 samples), so the length is the source's.
        /// </summary>
        private static SoundData Mp3(string path)
        {
            SoundData sound;
            using (var mp3 = new MpegFile(path))
            {
                sound = ReadAll(mp3.Channels, mp3.SampleRate, mp3.ReadSamples, SOUND_TYPE.MPEG);
            }
            byte[] b = File.ReadAllBytes(path);
            int frame = b[0] == 'I' ? 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]) : 0;
            for (int x = frame + 4; x < frame + 40 && x + 144 <= b.Length; x++)
            {
                string xing = Encoding.ASCII.GetString(b, x, 4);
                string encoder = Encoding.ASCII.GetString(b, x + 120, 3);
                if ((xing == "Xing" || xing == "Info") && (encoder == "LAM" || encoder == "Lav"))
                {
                    int skip = (b[x + 141] << 4 | b[x + 142] >> 4) + 529;
                    int padding = Math.Max(0, ((b[x + 142] & 0xF) << 8 | b[x + 143]) - 529);
                    long keep = ((long)sound.Length - skip - padding) * sound.Channels;
                    return keep > 0 ? new SoundData(sound.Samples.AsSpan(skip * sound.Channels, (int)keep).ToArray(), sound.Channels, sound.Rate, SOUND_TYPE.MPEG) : sound;
                }
            }
            return sound;
        }

        private static SoundData ReadAll(int channels, int rate, Func<float[], int, int, int> read, SOUND_TYPE type)
        {
            var samples = new List<float>();
            var buffer = new float[channels * 4096];
            for (int n; (n = read(buffer, 0, buffer.Length)) > 0;)
            {
                samples.AddRange(buffer.AsSpan(0, n));
            }
            if (samples.Count == 0)
            {
                throw new InvalidDataException("No audio decoded");
            }
            return new SoundData(samples.ToArray(), channels, rate, type);
        }

        private static SoundData Wav(byte[] b)
        {
            if (Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            {
                throw new InvalidDataException("Not a WAVE file");
            }
            int format = 0, channels = 0, rate = 0, bits = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                long size = Math.Min(BitConverter.ToUInt32(b, pos + 4), b.Length - pos - 8);
                pos += 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, pos);
                    channels = BitConverter.ToUInt16(b, pos + 2);
                    rate = BitConverter.ToInt32(b, pos + 4);
                    bits = BitConverter.ToUInt16(b, pos + 14);
                    if (format == 0xFFFE)
                    {
                        format = BitConverter.ToUInt16(b, pos + 24);
                    }
                }
                else if (id == "data")
                {
                    int bytes = bits / 8;
                    var samples = new float[size / bytes / channels * channels];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = Sample(b, pos + i * bytes, format, bits);
                    }
                    byte[] pcm = b.AsSpan(pos, samples.Length * bytes).ToArray();
                    // FMOD's 8-bit PCM is signed, a WAV file's unsigned.
                    for (int i = 0; bits == 8 && i < pcm.Length; i++)
                    {
                        pcm[i] ^= 0x80;
                    }
                    return new SoundData(samples, channels, rate, SOUND_TYPE.WAV)
                    {
                        Format = format == 3 ? SOUND_FORMAT.PCMFLOAT : (SOUND_FORMAT)bytes,
                        Bits = bits,
                        Pcm = pcm
                    };
                }
                pos += (int)(size + (size & 1));
            }
            throw new InvalidDataException("No WAVE data chunk");
        }

        /// <summary>
        /// Only integer PCM of 8, 16, 24 or 32 bits and 32-bit float are read here; other WAVE
        /// encodings, such as IMA ADPCM, which FMOD decodes, throw.
        /// </summary>
        private static float Sample(byte[] b, int p, int format, int bits) => (format, bits) switch
        {
            (1, 8) => (b[p] - 128) / 128f,
            (1, 16) => BitConverter.ToInt16(b, p) / 32768f,
            (1, 24) => (b[p] << 8 | b[p + 1] << 16 | b[p + 2] << 24) / 2147483648f,
            (1, 32) => BitConverter.ToInt32(b, p) / 2147483648f,
            (3, 32) => BitConverter.ToSingle(b, p),
            _ => throw new InvalidDataException("Unsupported WAVE sample format")
        };
    }
}
