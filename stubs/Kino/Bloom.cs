// Stand-in for Kino's Bloom image effect: keeps the settings; nothing is drawn.
using UnityEngine;

namespace Kino
{
    public class Bloom : MonoBehaviour
    {
        public float intensity;
        public bool fullRes;
    }
}
