/*
 * Eases an AudioPlayer's volume toward a target each frame, so callers set TargetVolume and the
 * player follows smoothly instead of jumping.
 */
using SoundUtils;


using UnityEngine;

namespace MusicRacer.Effects
{
    public class AudioPlayerVolume : MonoBehaviour
    {
        [SerializeField] float _currVolume;
        [SerializeField] float _targetVolume;
        [SerializeField] AudioPlayer _audioPlayerMonoBeh;

        float smoothSpeed = 10;

        public AudioPlayer AudioPlayerMonoBeh { get { return _audioPlayerMonoBeh; } }
        public float CurrVolume { get { return _currVolume; } set { _currVolume = value; } }
        public float TargetVolume { get { return _targetVolume; } set { _targetVolume = value; } }

        void Update()
        {
            // The factor is 10 × deltaTime, so at 60 fps about 17% of the remaining gap closes
            // each frame; frames longer than 0.1 s push it past 1, where Lerp clamps and the
            // target is reached at once.
            _currVolume = Mathf.Lerp(_currVolume, _targetVolume, smoothSpeed * Time.deltaTime);
            _audioPlayerMonoBeh.Volume = _currVolume;
        }
    }
}
