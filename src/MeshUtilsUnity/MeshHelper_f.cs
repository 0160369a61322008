/*
 * Splits an indexed mesh into one part per triangle and joins parts back into a single mesh. Every
 * vertex attribute array stays aligned with its vertices.
 */
using System;
using System.Linq;

namespace MeshUtilsUnity
{
    public static class MeshHelper_f
    {
        /// <summary>
        /// One three-vertex part per triangle, with the corners' attributes copied.
        /// </summary>
        public static MeshData_f[] DetachTriangles(MeshData_f data)
        {
            // Integer division drops trailing indices that do not form a whole triangle. Each part
            // gets its own copies of the corners, so no vertex is shared afterwards.
            var parts = new MeshData_f[data.triangles.Length / 3];
            for (int i = 0; i < parts.Length; i++)
            {
                int[] corners = { data.triangles[i * 3], data.triangles[i * 3 + 1], data.triangles[i * 3 + 2] };
                parts[i] = new MeshData_f
                {
                    vertices = Pick(data.vertices, corners),
                    normals = Pick(data.normals, corners),
                    uv = Pick(data.uv, corners),
                    colors = Pick(data.colors, corners),
                    triangles = new[] { 0, 1, 2 }
                };
            }
            return parts;
        }

        /// <summary>
        /// Puts the parts one after another in a single mesh; map holds the index of each part's
        /// first vertex in the result.
        /// </summary>
        public static MeshData_f Combine(MeshData_f[] parts, out int[] map)
        {
            map = new int[parts.Length];
            // Running sum of vertex counts: parts with 3, 3 and 4 vertices give map 0, 3, 6.
            for (int i = 1; i < parts.Length; i++)
                map[i] = map[i - 1] + parts[i - 1].vertices.Length;
            // A lambda cannot capture an out parameter, so the offsets are read through this local
            // reference to the same array.
            int[] offsets = map;
            return new MeshData_f
            {
                vertices = parts.SelectMany(p => p.vertices).ToArray(),
                normals = parts.SelectMany(p => p.normals).ToArray(),
                uv = parts.SelectMany(p => p.uv).ToArray(),
                colors = parts.SelectMany(p => p.colors).ToArray(),
                triangles = parts.SelectMany((p, i) => p.triangles.Select(t => t + offsets[i])).ToArray()
            };
        }

        private static T[] Pick<T>(T[] source, int[] indices)
        {
            // An empty attribute array, as on a mesh without colors, is passed through as is
            // instead of being indexed.
            return source.Length == 0 ? source : Array.ConvertAll(indices, i => source[i]);
        }
    }
}
