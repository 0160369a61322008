// Stand-in for FMOD's Sound: a handle on a whole decoded file (float PCM in memory), with a read cursor.
using System;

namespace FMOD
{
    internal sealed class SoundData
    {
        internal float[] Samples;
        internal readonly int Channels;
        internal readonly int Rate;
        internal long ReadPos;

        internal SoundData(float[] samples, int channels, int rate)
        {
            Samples = samples;
            Channels = channels;
            Rate = rate;
        }

        internal uint Length => (uint)(Samples.Length / Channels);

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

        public RESULT getDefaults(out float frequency)
        {
            frequency = Valid ? data.Rate : 0f;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getFormat(out int channels)
        {
            channels = Valid ? data.Channels : 0;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>Reads interleaved float samples from the read cursor; read is the count of floats copied.</summary>
        public RESULT readData(float[] buffer, out uint read)
        {
            read = 0;
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            int count = (int)Math.Min(buffer.Length, data.Samples.Length - data.ReadPos);
            Array.Copy(data.Samples, data.ReadPos, buffer, 0, count);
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
            data.ReadPos = Math.Min((long)pcm * data.Channels, data.Samples.Length);
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.Samples = null;
            return RESULT.OK;
        }
    }
}
