// Stand-in for FMOD's Channel: a virtual voice whose position moves with the engine's unscaled clock while it plays; an FFT DSP added to it reads what it plays.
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

        internal bool Audible => Sound.Samples != null && !Paused && !Stopped && Position < Sound.Length;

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
                // Stored only to scale the FFT spectrum, since this voice plays no sound, whereas
                // in FMOD it sets the audible volume.
                data.Volume = volume;
            }
            return Result;
        }

        public RESULT stop()
        {
            if (Valid)
            {
                data.Restart(data.Position);
                // FMOD invalidates a channel's handle once it stops or ends, but this one stays
                // valid, and its calls keep returning OK.
                data.Stopped = true;
            }
            return Result;
        }

        /// <summary>
        /// Wherever index puts it, the unit reads the channel's output, its volume applied.
        /// </summary>
        public RESULT addDSP(int index, DSP dsp)
        {
            if (!Valid || dsp.data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            dsp.data.Channel = data;
            return RESULT.OK;
        }
    }
}
