/*
 * Reads the stored bloom quality preference once at start and sets the Bloom intensity on this
 * object to the high or the low value.
 */
using MusicRacer.Managers;

using Kino;


using UnityEngine;

namespace MusicRacer.Effects
{
    public class BloomSetter : MonoBehaviour
    {
        public float intens_high = 2;
        public float intens_low = 1;

        Bloom bloomEffect;

        private void Start()
        {
            bloomEffect = GetComponent<Bloom>();

            // A missing key counts as BloomHigh, and any other stored string leaves the intensity
            // as set in the scene.
            string _quality = PlayerPrefs.GetString("BloomCurrent", "BloomHigh");
            if (_quality == "BloomHigh")
            {
                bloomEffect.intensity = intens_high;
            }
            else if (_quality == "BloomLow")
            {
                bloomEffect.intensity = intens_low;
            }
        }
    }
}
