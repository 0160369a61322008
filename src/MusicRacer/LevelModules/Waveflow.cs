using CoordinatesAnchor;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// A wave decoration placed in the level's coordinates.
    /// </summary>
    public class Waveflow : MonoBehaviour
    {
        public CoordsSystem Coords { get; set; }
    }
}
