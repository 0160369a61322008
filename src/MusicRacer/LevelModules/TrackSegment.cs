using CoordinatesAnchor;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// One piece of road, placed in the level's coordinates at its first point.
    /// </summary>
    public class TrackSegment : MonoBehaviour
    {
        [SerializeField] CoordsTr coordsGoComponent;
        [SerializeField] MeshFilter meshFilter;

        public CoordsTr CoordsGoComponent => coordsGoComponent;
        public MeshFilter MeshFilterObj => meshFilter;
    }
}
