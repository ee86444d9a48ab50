// Stand-in for UnityEngine.Collider and its shapes: keep their settings and answer the physics
// queries by geometry (box and sphere by their shape, capsule by its box; a mesh collider is cast
// against by its triangles and overlapped by its bounds).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        // The colliders that exist, so that queries need not search every object.
        static readonly HashSet<Collider> s_all = new HashSet<Collider>();
        internal static IEnumerable<Collider> Live()
        {
            s_all.RemoveWhere(c => c.m_destroyed);
            return s_all.Where(c => c.IsFindable(false)).ToList();
        }
        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            s_all.Add(this);
        }

        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }
        /// <summary>
        /// No query here reads convex: a MeshCollider is cast against its triangles either way,
        /// where Unity casts a convex one against its hull.
        /// </summary>
        [field: SerializeField] public bool convex { get; set; }

        // The shape in local space; colliders without a shape of their own use their world bounds.
        internal virtual Bounds localBox => new Bounds(Vector3.zero, Vector3.zero);
        internal virtual bool hasShape => false;
        public virtual Bounds bounds => WorldBox(transform.localToWorldMatrix, localBox);

        internal static Bounds WorldBox(Matrix4x4 m, Bounds local)
        {
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            var e = local.extents;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            if (!hasShape) return bounds.ClosestPoint(position);
            var m = transform.localToWorldMatrix;
            var local = m.inverse.MultiplyPoint3x4(position);
            return m.MultiplyPoint3x4(localBox.ClosestPoint(local));
        }

        // A sphere of the given radius (0 for a ray) swept along the ray, against this shape widened
        // by the radius; a cast that starts inside the shape does not hit it.
        internal virtual bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Matrix4x4 m = hasShape ? transform.localToWorldMatrix : Matrix4x4.identity;
            var box = hasShape ? localBox : bounds;
            var inv = m.inverse;
            var o = inv.MultiplyPoint3x4(ray.origin);
            var d = inv.MultiplyVector(ray.direction);
            var s = hasShape ? transform.lossyScale : Vector3.one;
            var widen = new Vector3(radius / Mathf.Max(Mathf.Abs(s.x), 1e-6f), radius / Mathf.Max(Mathf.Abs(s.y), 1e-6f), radius / Mathf.Max(Mathf.Abs(s.z), 1e-6f));
            // Widening the box by the radius squares its edges and corners, so a sphere cast
            // passing close by a corner hits here where Unity's rounded sweep would miss.
            Vector3 min = box.min - widen, max = box.max + widen;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                tExit = Mathf.Min(tExit, t2);
            }
            if (tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
            var localNormal = Vector3.zero;
            localNormal[axis] = d[axis] > 0f ? -1f : 1f;
            var normal = m.inverse.transpose.MultiplyVector(localNormal).normalized;
            hit = new RaycastHit { distance = tEnter, normal = normal, point = ray.GetPoint(tEnter) - normal * radius, collider = this };
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds localBox => new Bounds(center, size);
        internal override bool hasShape => true;
    }

    public partial class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        Vector3 worldCenter => transform.TransformPoint(center);
        float worldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * worldRadius * 2f);
        public override Vector3 ClosestPoint(Vector3 position)
        {
            var v = position - worldCenter;
            return v.magnitude <= worldRadius ? position : worldCenter + v.normalized * worldRadius;
        }

        internal override bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            float r = worldRadius + radius;
            var oc = ray.origin - worldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            if (c < 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            var normal = (ray.GetPoint(t) - worldCenter).normalized;
            hit = new RaycastHit { distance = t, normal = normal, point = worldCenter + normal * worldRadius, collider = this };
            return true;
        }
    }

    public partial class CapsuleCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public float height { get; set; } = 2f;
        [field: SerializeField] public int direction { get; set; } = 1;
        internal override Bounds localBox { get { var s = Vector3.one * radius * 2f; s[direction] = Mathf.Max(height, radius * 2f); return new Bounds(center, s); } }
        internal override bool hasShape => true;
    }

    public partial class MeshCollider : Collider
    {
        [SerializeField] Mesh m_mesh;
        Vector3[] m_vertices;
        int[] m_triangles;
        // A grid over the mesh's local x and z: each cell lists the triangles whose box meets it,
        // so a cast tests only the triangles under its path (a stamp per triangle tests each once).
        const int GridSize = 32;
        List<int>[] m_cells;
        int[] m_stamps;
        int m_castId;

        // As in the engine, the collider takes the mesh's shape when the mesh is assigned.
        public Mesh sharedMesh { get => m_mesh; set { m_mesh = value; m_vertices = null; } }
        public override Bounds bounds => sharedMesh != null ? WorldBox(transform.localToWorldMatrix, sharedMesh.bounds) : base.bounds;

        int CellX(float x, Bounds box) => Mathf.Clamp((int)((x - box.min.x) / Mathf.Max(box.size.x, 1e-6f) * GridSize), 0, GridSize - 1);
        int CellZ(float z, Bounds box) => Mathf.Clamp((int)((z - box.min.z) / Mathf.Max(box.size.z, 1e-6f) * GridSize), 0, GridSize - 1);

        void MakeGrid(Bounds box)
        {
            m_vertices = sharedMesh.vertices;
            m_triangles = sharedMesh.triangles;
            m_cells = new List<int>[GridSize * GridSize];
            m_stamps = new int[m_triangles.Length / 3];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                Vector3 a = m_vertices[m_triangles[i]], b = m_vertices[m_triangles[i + 1]], c = m_vertices[m_triangles[i + 2]];
                for (int x = CellX(Mathf.Min(a.x, Mathf.Min(b.x, c.x)), box); x <= CellX(Mathf.Max(a.x, Mathf.Max(b.x, c.x)), box); x++)
                    for (int z = CellZ(Mathf.Min(a.z, Mathf.Min(b.z, c.z)), box); z <= CellZ(Mathf.Max(a.z, Mathf.Max(b.z, c.z)), box); z++)
                        (m_cells[x * GridSize + z] ??= new List<int>()).Add(i);
            }
        }

        // Casts meet the mesh's triangles (either face); a sphere cast is the ray stopped short by
        // the radius along the surface normal.
        internal override bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (sharedMesh == null) return false;
            var m = transform.localToWorldMatrix;
            var inv = m.inverse;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            var box = sharedMesh.bounds;
            box.Expand(0.001f);
            if (m_vertices == null) MakeGrid(box);
            float enter = 0f;
            if (!box.Contains(o) && (!box.IntersectRay(new Ray(o, d), out enter) || enter / d.magnitude > maxDistance + radius)) return false;
            float best = float.PositiveInfinity;
            Vector3 bestNormal = Vector3.zero;
            void Test(int i)
            {
                Vector3 a = m_vertices[m_triangles[i]], e1 = m_vertices[m_triangles[i + 1]] - a, e2 = m_vertices[m_triangles[i + 2]] - a;
                var p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f) return;
                var tv = o - a;
                float u = Vector3.Dot(tv, p) / det;
                if (u < 0f || u > 1f) return;
                var q = Vector3.Cross(tv, e1);
                float v = Vector3.Dot(d, q) / det, t = Vector3.Dot(e2, q) / det;
                // Both signs of det are kept, so back faces are hit, where Unity by default
                // (Physics.queriesHitBackfaces off) ignores them.
                if (v < 0f || u + v > 1f || t < 0f || t >= best) return;
                best = t;
                bestNormal = Vector3.Cross(e1, e2);
            }
            // The path's stretch inside the box, up to the farthest hit a sphere cast may still take.
            float tStart = enter / d.magnitude, tEnd = Mathf.Min(maxDistance + 10f * radius + 0.01f, tStart + box.size.magnitude / d.magnitude);
            Vector3 from = o + d * tStart, to = o + d * tEnd;
            int x0 = CellX(Mathf.Min(from.x, to.x), box), x1 = CellX(Mathf.Max(from.x, to.x), box);
            int z0 = CellZ(Mathf.Min(from.z, to.z), box), z1 = CellZ(Mathf.Max(from.z, to.z), box);
            m_castId++;
            for (int x = x0; x <= x1; x++)
                for (int z = z0; z <= z1; z++)
                    if (m_cells[x * GridSize + z] is List<int> cell)
                        foreach (int i in cell)
                            if (m_stamps[i / 3] != m_castId) { m_stamps[i / 3] = m_castId; Test(i); }
            if (float.IsPositiveInfinity(best)) return false;
            var normal = inv.transpose.MultiplyVector(bestNormal).normalized;
            if (Vector3.Dot(normal, ray.direction) > 0f) normal = -normal;
            var point = ray.GetPoint(best);
            // Only a triangle the centre line crosses can be hit, so a sphere that just grazes the
            // mesh with its rim misses, where Unity's sweep hits. Also, point is where that line
            // meets the surface, not the sphere's contact point.
            float distance = radius > 0f ? Mathf.Max(0f, best - radius / Mathf.Max(-Vector3.Dot(normal, ray.direction), 0.1f)) : best;
            if (distance > maxDistance) return false;
            hit = new RaycastHit { distance = distance, normal = normal, point = point, collider = this };
            return true;
        }
    }
}
