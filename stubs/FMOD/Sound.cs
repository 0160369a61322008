// Stand-in for FMOD's Sound: a handle on a whole decoded file (float PCM in memory, and a WAV file's own PCM), with a read cursor in bytes.
using System;

namespace FMOD
{
    internal sealed class SoundData
    {
        internal float[] Samples;
        internal readonly int Channels;
        internal readonly int Rate;
        internal readonly SOUND_TYPE Type;
        internal SOUND_FORMAT Format = SOUND_FORMAT.PCMFLOAT;
        internal int Bits = 32;
        internal byte[] Pcm;
        internal long ReadPos;

        internal SoundData(float[] samples, int channels, int rate, SOUND_TYPE type)
        {
            Samples = samples;
            Channels = channels;
            Rate = rate;
            Type = type;
        }

        /// <summary>What readData gives: the file's own PCM if kept, else the decoded floats.</summary>
        internal Array Data => Pcm ?? (Array)Samples;

        internal uint Length => (uint)(Samples.Length / Channels);

        /// <summary>
        /// Any unit other than MS is treated as PCM frames, so PCMBYTES gives frames here rather
        /// than the bytes FMOD gives.
        /// </summary>
        internal uint ToUnit(double pcm, TIMEUNIT unit) => (uint)(unit == TIMEUNIT.MS ? pcm * 1000.0 / Rate : pcm);

        internal double FromUnit(uint value, TIMEUNIT unit) => unit == TIMEUNIT.MS ? value * (double)Rate / 1000.0 : value;
    }

    public struct Sound
    {
        internal readonly SoundData data;

        internal Sound(SoundData data)
        {
            this.data = data;
        }

        internal bool Valid => data?.Samples != null;

        public RESULT getLength(out uint length, TIMEUNIT lengthtype)
        {
            length = Valid ? data.ToUnit(data.Length, lengthtype) : 0;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getDefaults(out float frequency, out int priority)
        {
            frequency = Valid ? data.Rate : 0f;
            priority = 128;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getFormat(out SOUND_TYPE type, out SOUND_FORMAT format, out int channels, out int bits)
        {
            type = Valid ? data.Type : default;
            format = Valid ? data.Format : default;
            channels = Valid ? data.Channels : 0;
            bits = Valid ? data.Bits : 0;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>Copies the sound's PCM bytes, in its format, from the read cursor; read is the count of bytes copied.</summary>
        public RESULT readData(byte[] buffer, out uint read)
        {
            read = 0;
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // At the end of the data this returns OK with fewer or zero bytes read, whereas FMOD
            // returns ERR_FILE_EOF.
            int count = (int)Math.Min(buffer.Length, Buffer.ByteLength(data.Data) - data.ReadPos);
            Buffer.BlockCopy(data.Data, (int)data.ReadPos, buffer, 0, count);
            data.ReadPos += count;
            read = (uint)count;
            return RESULT.OK;
        }

        public RESULT seekData(uint pcm)
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.ReadPos = Math.Min((long)pcm * data.Channels * data.Bits / 8, Buffer.ByteLength(data.Data));
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.Samples = null;
            data.Pcm = null;
            return RESULT.OK;
        }
    }
}
