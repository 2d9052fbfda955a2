// Stand-in for the Unity engine: Collider, BoxCollider, MeshCollider (the shapes Physics casts against).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The nearest point to position on the collider's world-space box.</summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) { World(out Bounds b); return b.ClosestPoint(position); }

        // One world-space triangle of the surface (Unity's winding: the front face is seen clockwise), with its normal and box.
        internal struct Tri { public Vector3 a, b, c, n, lo, hi; }

        // The collider's surface as world-space triangles, with their bounds.
        internal virtual Tri[] World(out Bounds bounds) { bounds = new Bounds(transform.position, Vector3.zero); return new Tri[0]; }

        internal static Tri[] Triangles(Vector3[] v, int[] tris, out Bounds bounds)
        {
            bounds = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 p in v) bounds.Encapsulate(p);
            var list = new System.Collections.Generic.List<Tri>(tris.Length / 3);
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]], n = Vector3.Cross(b - a, c - a);
                float len = n.magnitude;
                if (len < 1e-12f) continue;
                Bounds box = new Bounds(a, Vector3.zero);
                box.Encapsulate(b); box.Encapsulate(c);
                list.Add(new Tri { a = a, b = b, c = c, n = n / len, lo = box.min, hi = box.max });
            }
            return list.ToArray();
        }
    }

    /// <summary>A box of the given size around center, in the local space of its transform (so scaled and rotated with it).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Corner i has x, y, z at the + side for bits 1, 2, 4; each face is two triangles.
        static readonly int[] Faces = { 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3 };

        internal override Tri[] World(out Bounds bounds)
        {
            Vector3[] v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
            Vector3 mid = transform.TransformPoint(center);
            int[] tris = (int[])Faces.Clone();
            for (int i = 0; i < tris.Length; i += 3)   // turn each triangle to face outward, whatever the scale's signs
                if (Vector3.Dot(Vector3.Cross(v[tris[i + 1]] - v[tris[i]], v[tris[i + 2]] - v[tris[i]]), v[tris[i]] - mid) < 0)
                    (tris[i + 1], tris[i + 2]) = (tris[i + 2], tris[i + 1]);
            return Triangles(v, tris, out bounds);
        }
    }

    /// <summary>The triangles of sharedMesh, placed by its transform.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        Tri[] cache;
        Bounds cachedBounds;
        Mesh cachedMesh;
        int cachedVersion;
        Vector3 co, cx, cy, cz;

        internal override Tri[] World(out Bounds bounds)
        {
            Mesh m = sharedMesh;
            if (m == null) return base.World(out bounds);
            // The transform is affine: its images of the origin and the unit axes place every vertex.
            Vector3 o = transform.TransformPoint(Vector3.zero);
            Vector3 ex = transform.TransformPoint(Vector3.right) - o, ey = transform.TransformPoint(Vector3.up) - o, ez = transform.TransformPoint(Vector3.forward) - o;
            if (cache == null || !ReferenceEquals(cachedMesh, m) || cachedVersion != m.version
                || !o.Equals(co) || !ex.Equals(cx) || !ey.Equals(cy) || !ez.Equals(cz))
            {
                Vector3[] v = new Vector3[m.verts.Length];
                for (int i = 0; i < v.Length; i++) { Vector3 p = m.verts[i]; v[i] = o + ex * p.x + ey * p.y + ez * p.z; }
                cache = Triangles(v, m.tris, out cachedBounds);
                cachedMesh = m; cachedVersion = m.version; co = o; cx = ex; cy = ey; cz = ez;
            }
            bounds = cachedBounds;
            return cache;
        }
    }
}
