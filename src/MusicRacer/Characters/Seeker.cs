using CoordinatesAnchor;
using UnityEngine;

namespace MusicRacer.Characters
{
    /// <summary>
    /// Follows the coordinates of the hints ahead of the racer.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        public CoordsTr coordsTr;
    }
}
