/*
 * Unmutes this object's AudioSource at start, but only when the stored SoundFXOn preference is 1.
 */
using UnityEngine;

namespace MusicRacer.Effects
{
    public class AudioSourceRandomFXPlay : MonoBehaviour
    {
        private AudioSource source;

        private void Start()
        {
            // A missing key reads as 0, so the source keeps its scene setting.
            if (PlayerPrefs.GetInt("SoundFXOn", 0) == 1)
            {
                source = GetComponent<AudioSource>();
                source.mute = false;
            }
        }
    }
}
