// Stand-in for the Unity engine: meshes, renderers, materials and other assets as plain data.

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        internal Vector3[] verts = new Vector3[0];
        internal int[] tris = new int[0];
        internal int version;   // bumped on each change of the shape, so colliders know to re-place it

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); version++; } }
        public int[] triangles { get => (int[])tris.Clone(); set { tris = value == null ? new int[0] : (int[])value.Clone(); version++; } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];

        /// <summary>Each vertex normal becomes the normalized sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]).normalized;
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        Material[] mats = new Material[0];

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        /// <summary>As in Unity, reading gives this renderer's own copies of its materials (made on first use).</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++)
                    if (mats[i] != null && !ReferenceEquals(mats[i].owner, this)) mats[i] = new Material(mats[i]) { owner = this };
                return (Material[])mats.Clone();
            }
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set => sharedMaterial = value;
        }

        /// <summary>The world-space box around the mesh of the MeshFilter beside it (or a point at the transform).</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.mesh : null;
                if (m == null || m.verts.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Bounds b = new Bounds(transform.TransformPoint(m.verts[0]), Vector3.zero);
                foreach (Vector3 v in m.verts) b.Encapsulate(transform.TransformPoint(v));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        internal Renderer owner;   // the renderer this copy was made for by Renderer.materials
        public Color color { get; set; } = Color.white;

        public Shader shader { get; set; }

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name + " (Instance)"; color = source.color; shader = source.shader; }
    }

    public sealed class Shader : Object
    {
        /// <summary>A shader of that name (the stand-in draws nothing, so any name is found).</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public sealed class AudioClip : Object { }

    public class RuntimeAnimatorController : Object { }
}
