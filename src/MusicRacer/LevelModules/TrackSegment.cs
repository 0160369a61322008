using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// One piece of road.
    /// </summary>
    public class TrackSegment : MonoBehaviour
    {
    }
}
