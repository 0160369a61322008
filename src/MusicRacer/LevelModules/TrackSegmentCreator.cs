using System;
using System.Collections.Generic;
using CoordinatesAnchor;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Cuts the spline into road segments timed by the song and creates each one shortly before
    /// the song reaches it; the points are evenly spaced over the song's length.
    /// </summary>
    public class TrackSegmentCreator : MonoBehaviour
    {
        [SerializeField] TrackSegment segment_prefab;
        [SerializeField] float segmentLen_sec = 1f;
        [SerializeField] float appearAhead_sec = 6f;
        [SerializeField] float keepBehind_sec = 2f;

        public CoordsSystem Coords { get; set; }

        /// <summary>
        /// The new segment with the spline points it starts and ends at.
        /// </summary>
        public event Action<TrackSegment, Vector3d, Vector3d> OnSegmentCreated;

        private struct Pending
        {
            public Mesh mesh;
            public Vector3d start;
            public Vector3d end;
            public float startSec;
            public float endSec;
        }

        private readonly List<Pending> pending = new List<Pending>();
        private readonly Queue<(TrackSegment segment, float endSec)> created = new Queue<(TrackSegment, float)>();
        private int next;

        public void PreGenerateSegments(Vector3d[] points, Vector3d[] normals, Vector3d[] tangents, TrackMeshCreator meshCreator, float trackLenSec)
        {
            pending.Clear();
            next = 0;
            int last = points.Length - 1;
            int step = Mathf.Max(1, Mathf.RoundToInt(segmentLen_sec / trackLenSec * last));
            for (int from = 0; from < last; from += step)
            {
                int to = Math.Min(from + step, last);
                pending.Add(new Pending
                {
                    mesh = meshCreator.CreateMesh(points, normals, tangents, from, to, points[from]),
                    start = points[from],
                    end = points[to],
                    startSec = (float)from / last * trackLenSec,
                    endSec = (float)to / last * trackLenSec
                });
            }
        }

        /// <summary>
        /// Creates the next segment once the song is within appearAhead_sec of it, and destroys
        /// the oldest one once the song is keepBehind_sec past its end. Returns whether one was
        /// created.
        /// </summary>
        public bool TryCreateNext(float songTimeSec)
        {
            if (created.Count > 0 && created.Peek().endSec + keepBehind_sec < songTimeSec)
            {
                var old = created.Dequeue().segment;
                if (old != null)
                    Destroy(old.gameObject);
            }
            if (next >= pending.Count || pending[next].startSec - appearAhead_sec > songTimeSec)
                return false;

            Pending p = pending[next++];
            TrackSegment segment = Instantiate(segment_prefab);
            segment.MeshFilterObj.sharedMesh = p.mesh;
            segment.CoordsGoComponent.Coords = Coords;
            segment.CoordsGoComponent.PosInCoords = p.start;
            created.Enqueue((segment, p.endSec));
            OnSegmentCreated?.Invoke(segment, p.start, p.end);
            return true;
        }
    }
}
