/*
 * Turns samples from..to of a spline into a flat ribbon mesh. Each sample gives two vertices,
 * offset along its tangent and normal and taken relative to origin, and both vertices share that
 * sample's normal. Each pair of neighbouring samples is joined by two triangles. The points,
 * normals and tangents arrays are read at the same indices.
 */
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Builds the mesh of a lane's road segments: a strip of the given width, laid offset sideways
    /// and up from the spline points.
    /// </summary>
    public class TrackMeshCreator : MonoBehaviour
    {
        /// <summary>
        /// Sideways shift of the strip's centre line along each tangent, before the width is spread
        /// around it.
        /// </summary>
        [SerializeField] float offset;
        [SerializeField] float heightOffset;
        [SerializeField] float width = 4f;

        /// <summary>
        /// The strip over points from..to, with vertices relative to origin.
        /// </summary>
        public Mesh CreateMesh(Vector3d[] points, Vector3d[] normals, Vector3d[] tangents, int from, int to, Vector3d origin)
        {
            // The range is inclusive: from 10 to 12 gives 3 samples, 6 vertices and (3 - 1) * 6 =
            // 12 triangle indices, and a single sample gives a mesh with no triangles.
            int count = to - from + 1;
            var vertices = new Vector3[count * 2];
            var vertexNormals = new Vector3[count * 2];
            var uv = new Vector2[count * 2];
            var triangles = new int[(count - 1) * 6];
            for (int i = 0; i < count; i++)
            {
                Vector3d center = points[from + i] - origin + tangents[from + i] * offset + normals[from + i] * heightOffset;
                Vector3d half = tangents[from + i] * (width * 0.5f);
                vertices[i * 2] = center - half;
                vertices[i * 2 + 1] = center + half;
                vertexNormals[i * 2] = normals[from + i];
                vertexNormals[i * 2 + 1] = normals[from + i];
                // V is the sample's index, so a texture repeats once per step between samples,
                // while U runs from 0 on the minus-tangent edge to 1 on the other.
                uv[i * 2] = new Vector2(0, from + i);
                uv[i * 2 + 1] = new Vector2(1, from + i);
                if (i < count - 1)
                {
                    int v = i * 2, k = i * 6;
                    triangles[k] = v;
                    // Vertices v and v+1 are this sample's two edges and v+2 and v+3 are the next
                    // sample's, so the quad splits into (v, v+2, v+1) and (v+1, v+2, v+3) with one
                    // winding.
                    triangles[k + 1] = v + 2;
                    triangles[k + 2] = v + 1;
                    triangles[k + 3] = v + 1;
                    triangles[k + 4] = v + 2;
                    triangles[k + 5] = v + 3;
                }
            }
            var mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.normals = vertexNormals;
            mesh.uv = uv;
            mesh.triangles = triangles;
            return mesh;
        }
    }
}
