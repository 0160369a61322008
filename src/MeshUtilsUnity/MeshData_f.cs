using UnityEngine;

namespace MeshUtilsUnity
{
    /// <summary>
    /// A mesh's vertex attributes and triangles as plain arrays. Attributes the mesh lacks are
    /// empty arrays.
    /// </summary>
    public class MeshData_f
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public Color[] colors;
        public int[] triangles;

        public MeshData_f()
        {
        }

        public MeshData_f(Mesh mesh)
        {
            vertices = mesh.vertices;
            normals = mesh.normals;
            uv = mesh.uv;
            colors = mesh.colors;
            triangles = mesh.triangles;
        }

        /// <summary>
        /// Replaces the mesh's contents, vertex count included.
        /// </summary>
        public void ToMesh(Mesh mesh)
        {
            mesh.triangles = new int[0];
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uv;
            mesh.colors = colors;
            mesh.triangles = triangles;
        }
    }
}
