using System;
using CoordinatesAnchor;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Cuts the spline into road segments timed by the song and creates each one shortly before
    /// the song reaches it.
    /// </summary>
    public class TrackSegmentCreator : MonoBehaviour
    {
        public CoordsSystem Coords { get; set; }

        /// <summary>
        /// The new segment with the spline points it starts and ends at.
        /// </summary>
        public event Action<TrackSegment, Vector3d, Vector3d> OnSegmentCreated;

        public void PreGenerateSegments(Vector3d[] points, Vector3d[] normals, Vector3d[] tangents, TrackMeshCreator meshCreator, float trackLenSec)
        {
            throw new NotImplementedException();
        }

        public bool TryCreateNext(float songTimeSec)
        {
            throw new NotImplementedException();
        }
    }
}
