using FMOD;
using FMODUnity;
using UnityEngine;

namespace SoundUtils
{
    /// <summary>
    /// Plays one FMOD sound on one channel. SetSound makes the channel paused at the start;
    /// PlayDelayed starts it after a delay counted on the unscaled clock, and Pause/UnPause hold
    /// either the delay or the playback. Until the delayed start the time is 0 and IsPaused is true.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        private Sound _sound;
        private Channel _channel;
        private float _rate = 1f;
        private bool _waiting;
        private bool _held;
        private float _due;
        private float _heldAt;

        public Sound SoundObj => _sound;

        public Channel ChannelObj
        {
            get
            {
                StartIfDue();
                return _channel;
            }
        }

        public uint Length_pcm
        {
            get
            {
                _sound.getLength(out uint length, TIMEUNIT.PCM);
                return length;
            }
        }

        public float Length_sec => Length_pcm / _rate;

        public uint Time_pcm
        {
            get
            {
                StartIfDue();
                _channel.getPosition(out uint position, TIMEUNIT.PCM);
                return position;
            }
        }

        public float Time_sec => Time_pcm / _rate;

        /// <summary>
        /// The channel's position moves every frame, so the smooth time is the position itself,
        /// in double precision.
        /// </summary>
        public double Time_sec_smooth => Time_pcm / (double)_rate;

        public float Volume
        {
            set => _channel.setVolume(value);
        }

        public void SetSound(Sound sound)
        {
            _channel.stop();
            _sound = sound;
            sound.getDefaults(out _rate, out _);
            RuntimeManager.Instance.coreSystem.playSound(sound, default, true, out _channel);
            _waiting = false;
            _held = false;
        }

        public void PlayDelayed(float sec)
        {
            _channel.setPaused(true);
            _waiting = true;
            _held = false;
            _due = Time.unscaledTime + sec;
        }

        public void Pause()
        {
            StartIfDue();
            if (!_held)
            {
                _held = true;
                _heldAt = Time.unscaledTime;
            }
            _channel.setPaused(true);
        }

        public void UnPause()
        {
            if (!_held)
            {
                return;
            }
            _held = false;
            // A delay that was held resumes with the time it had left.
            _due += Time.unscaledTime - _heldAt;
            if (!_waiting)
            {
                _channel.setPaused(false);
            }
        }

        public bool IsPaused()
        {
            StartIfDue();
            _channel.getPaused(out bool paused);
            return paused;
        }

        void Update()
        {
            StartIfDue();
        }

        /// <summary>
        /// Starts a due delayed play from where the delay ended, so the time follows the clock
        /// exactly whoever reads it first.
        /// </summary>
        private void StartIfDue()
        {
            float now = Time.unscaledTime;
            if (_waiting && !_held && now >= _due)
            {
                _waiting = false;
                _channel.getPosition(out uint position, TIMEUNIT.PCM);
                _channel.setPosition(position + (uint)((now - _due) * _rate), TIMEUNIT.PCM);
                _channel.setPaused(false);
            }
        }
    }
}
