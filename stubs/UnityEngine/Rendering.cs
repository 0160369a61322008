// Stand-in for UnityEngine's rendering types (Camera, renderers, meshes, materials, textures, sprites): they keep values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool allowMSAA = true;
        private float? aspectSet;

        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids.Add(name, id);
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> properties;
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            properties = new Dictionary<int, object>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<int, object>(source.properties);
        }

        public void SetFloat(string name, float value) => properties[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => properties[nameID] = value;
        public void SetColor(string name, Color value) => properties[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => properties[nameID] = value;
        public Color GetColor(string name) => properties.TryGetValue(Shader.PropertyToID(name), out object v) ? (Color)v : default;
        public void SetTexture(string name, Texture value) => properties[Shader.PropertyToID(name)] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material[] shared = new Material[0];
        private bool instanced;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                shared = new[] { value };
                instanced = false;
            }
        }

        public Material material { get => materials.Length > 0 ? shared[0] : null; set => sharedMaterial = value; }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
        }

        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                // Without a mesh the box has zero size at the position; a SpriteRenderer gets this
                // too, whereas Unity sizes its bounds from the sprite.
                if (filter == null || filter.sharedMesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = filter.sharedMesh.bounds;
                var box = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = local.min;
                    corner.x += (i & 1) != 0 ? local.size.x : 0f;
                    corner.y += (i & 2) != 0 ? local.size.y : 0f;
                    corner.z += (i & 4) != 0 ? local.size.z : 0f;
                    box.Encapsulate(transform.TransformPoint(corner));
                }
                return box;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh shared;
        private bool owned;

        public Mesh sharedMesh
        {
            get => shared;
            set
            {
                shared = value;
                owned = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!owned && shared != null)
                {
                    shared = new Mesh(shared);
                    owned = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                owned = true;
            }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];
        private Vector2[] uvs = new Vector2[0];
        private Color[] cols = new Color[0];
        private Vector4[] tans = new Vector4[0];
        private int[] tris = new int[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            verts = source.verts;
            norms = source.norms;
            uvs = source.uvs;
            cols = source.cols;
            tans = source.tans;
            tris = source.tris;
            bounds = source.bounds;
        }

        public Bounds bounds { get; set; }
        public int vertexCount => verts.Length;
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
        public Vector4[] tangents { get => (Vector4[])tans.Clone(); set => tans = (Vector4[])value.Clone(); }

        public int[] triangles
        {
            get => (int[])tris.Clone();
            // Indices are not checked against the vertex count, unlike Unity, which rejects
            // triangles that point past the vertices.
            set
            {
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = default;
                return;
            }
            var box = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts)
            {
                box.Encapsulate(v);
            }
            bounds = box;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// Does nothing: the pixels stay in memory only, where Unity would upload them to the GPU.
        /// </summary>
        public void Apply() { }
        public byte[] EncodeToPNG() => Png.Encode(width, height, Pixels());

        /// <summary>
        /// Reads only the width and height from a PNG or JPEG header and drops the pixels, so every
        /// pixel then reads as zero, whereas Unity decodes the image; on unrecognised data it
        /// returns false and keeps the old size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (!Png.TryReadSize(data, out int w, out int h))
            {
                return false;
            }
            width = w;
            height = h;
            pixels = null;
            return true;
        }

        private Color[] Pixels() => pixels ??= new Color[width * height];
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Makes a new texture on every call, and ReleaseTemporary does nothing, where Unity reuses
        /// textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture { width = width, height = height };
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void DiscardContents() { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads leave dest unchanged, where Unity draws source into it, through the
        /// material when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// pixelsPerUnit is ignored, and pivot keeps the given normalized value, where Unity's
        /// Sprite.pivot is in pixels within rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Font : Object { }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes at once an image of the screen size times superSize with every pixel zero, where
        /// Unity saves the rendered frame.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(superSize, 1);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Png.Encode(Screen.width * scale, Screen.height * scale, null));
        }
    }

    internal static class Png
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            var raw = new byte[(width * 4 + 1) * height];
            for (int row = 0; pixels != null && row < height; row++)
            {
                int at = row * (width * 4 + 1) + 1, from = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[from + x];
                    raw[at++] = Byte(c.r);
                    raw[at++] = Byte(c.g);
                    raw[at++] = Byte(c.b);
                    raw[at++] = Byte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
            }
            return false;
        }

        private static byte Byte(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);

        private static void Chunk(Stream png, string type, byte[] body)
        {
            var bytes = new byte[body.Length + 12];
            BigEndian(bytes, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++)
            {
                bytes[4 + i] = (byte)type[i];
            }
            body.CopyTo(bytes, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc = crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            }
            BigEndian(bytes, body.Length + 8, ~crc);
            png.Write(bytes);
        }

        private static void BigEndian(byte[] to, int at, uint v)
        {
            to[at] = (byte)(v >> 24);
            to[at + 1] = (byte)(v >> 16);
            to[at + 2] = (byte)(v >> 8);
            to[at + 3] = (byte)v;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
