// Stand-in for the Unity engine: Physics.Raycast/SphereCast, Ray, RaycastHit and Bounds.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public Vector3 ClosestPoint(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        public void Encapsulate(Vector3 p)
        {
            Vector3 lo = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
            Vector3 hi = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f;
        }
    }

    /// <summary>
    /// Casts against the enabled colliders of active objects not on the Ignore Raycast layer (2); the nearest hit wins.
    /// Every collider is a set of world triangles (a BoxCollider its 12, a MeshCollider its mesh's); as in Unity, only
    /// front faces are hit and a collider the cast starts inside of is not. SphereCast sweeps the sphere exactly against
    /// each triangle: its face moved out by the radius, a capsule round each edge and a sphere round each corner.
    /// </summary>
    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Cast(new Ray(origin, direction), 0, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(new Ray(origin, direction), 0, out hitInfo, maxDistance);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray, radius, out hitInfo, maxDistance);

        static bool Cast(Ray ray, float r, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 o = ray.origin, d = ray.direction;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in EngineHost.AllGameObjects)
            {
                if (go == null || !go.activeInHierarchy || go.layer == IgnoreRaycastLayer) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c == null || !c.enabled) continue;
                    Collider.Tri[] tris = c.World(out Bounds b);
                    if (tris.Length == 0 || !SlabHit(o, d, b.min, b.max, r, best)) continue;
                    for (int i = 0; i < tris.Length; i++)
                        if (SlabHit(o, d, tris[i].lo, tris[i].hi, r, best) && Sweep(o, d, r, in tris[i], ref best, out Vector3 p, out Vector3 n))
                        {
                            found = true;
                            hit = new RaycastHit { point = p, normal = n, collider = c };
                        }
                }
            }
            return found;
        }

        // Whether the ray passes through the box lo..hi grown by r before maxT (a cheap rejection test).
        static bool SlabHit(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, float r, float maxT)
        {
            float t0 = 0, t1 = maxT;
            return Slab(o.x, d.x, lo.x - r, hi.x + r, ref t0, ref t1) && Slab(o.y, d.y, lo.y - r, hi.y + r, ref t0, ref t1) && Slab(o.z, d.z, lo.z - r, hi.z + r, ref t0, ref t1);
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            lo -= 1e-4f; hi += 1e-4f;
            if (Math.Abs(d) < 1e-12f) return o >= lo && o <= hi;
            float a = (lo - o) / d, c = (hi - o) / d;
            if (a > c) (a, c) = (c, a);
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, c);
            return t0 <= t1;
        }

        // Sweeps a sphere of radius r (0: a ray) from o along unit d against triangle abc; on a hit nearer than best,
        // sets best to the distance travelled and gives the contact point and the surface normal there.
        static bool Sweep(Vector3 o, Vector3 d, float r, in Collider.Tri tri, ref float best, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            Vector3 a = tri.a, b = tri.b, c = tri.c, n = tri.n;
            bool found = false;
            float denom = Vector3.Dot(d, n), dist0 = Vector3.Dot(o - a, n);
            if (denom < 0 && dist0 >= r)
            {
                float t = (r - dist0) / denom;
                Vector3 contact = o + d * t - n * r;
                if (t <= best && Inside(contact, a, b, c, n)) { best = t; point = contact; normal = n; found = true; }
            }
            if (r <= 0) return found;
            Vector3[] p = { a, b, c };
            for (int i = 0; i < 3; i++)
            {
                found |= Feature(o, d, r, p[i], p[i], n, ref best, ref point, ref normal);
                found |= Feature(o, d, r, p[i], p[(i + 1) % 3], n, ref best, ref point, ref normal);
            }
            return found;
        }

        // The sphere against the segment pq (a corner when p == q), seen from the front of the face with normal n.
        static bool Feature(Vector3 o, Vector3 d, float r, Vector3 p, Vector3 q, Vector3 n, ref float best, ref Vector3 point, ref Vector3 normal)
        {
            Vector3 m = q - p, w = o - p;
            float mm = Vector3.Dot(m, m);
            Vector3 dp = mm > 0 ? d - m * (Vector3.Dot(d, m) / mm) : d, wp = mm > 0 ? w - m * (Vector3.Dot(w, m) / mm) : w;
            float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(dp, wp), qc = Vector3.Dot(wp, wp) - r * r;
            if (qa < 1e-12f || qc < 0) return false;
            float disc = qb * qb - qa * qc;
            if (disc < 0) return false;
            float t = (-qb - (float)Math.Sqrt(disc)) / qa;
            if (t < 0 || t > best) return false;
            Vector3 center = o + d * t;
            float s = mm > 0 ? Vector3.Dot(center - p, m) / mm : 0;
            if (s < 0 || s > 1) return false;
            Vector3 contact = p + m * s, nn = (center - contact) / r;
            if (Vector3.Dot(nn, n) < 0) return false;
            best = t; point = contact; normal = nn;
            return true;
        }

        static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 n)
        {
            const float eps = -1e-5f;
            return Vector3.Dot(Vector3.Cross(b - a, p - a), n) >= eps && Vector3.Dot(Vector3.Cross(c - b, p - b), n) >= eps
                && Vector3.Dot(Vector3.Cross(a - c, p - c), n) >= eps;
        }
    }
}
