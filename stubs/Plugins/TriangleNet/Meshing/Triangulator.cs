// Stand-in for Triangle.NET's mesher: a Delaunay triangulation (Bowyer-Watson) of the polygon's
// points, segments recovered by splitting them at midpoints, triangles outside the segments and in
// holes removed, region labels flooded from their seeds, and triangles above MaximumArea split.
using System;
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    internal partial class Triangulator
    {
        readonly List<double> X = new List<double>(), Y = new List<double>();
        readonly List<Vertex> V = new List<Vertex>();
        readonly List<int> tv = new List<int>();
        readonly List<bool> alive = new List<bool>();
        readonly Dictionary<long, int> edgeTri = new Dictionary<long, int>();
        readonly HashSet<long> fixedEdges = new HashSet<long>();
        bool[] removed;
        int[] labels;
        int last;
        double eps;

        static long Key(int a, int b) { return ((long)a << 32) | (uint)b; }
        static long UKey(int a, int b) { return a < b ? Key(a, b) : Key(b, a); }

        double Orient(int a, int b, double x, double y)
        {
            return (X[b] - X[a]) * (y - Y[a]) - (Y[b] - Y[a]) * (x - X[a]);
        }

        bool OnEdge(int a, int b, double x, double y)
        {
            double dx = X[b] - X[a], dy = Y[b] - Y[a], len2 = dx * dx + dy * dy;
            if (Math.Abs(Orient(a, b, x, y)) > eps * Math.Sqrt(len2)) return false;
            double dot = (x - X[a]) * dx + (y - Y[a]) * dy;
            return dot > 0 && dot < len2;
        }

        bool InCircle(int t, double x, double y)
        {
            int a = tv[3 * t], b = tv[3 * t + 1], c = tv[3 * t + 2];
            double adx = X[a] - x, ady = Y[a] - y, bdx = X[b] - x, bdy = Y[b] - y, cdx = X[c] - x, cdy = Y[c] - y;
            double det = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
                       + (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy)
                       + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
            return det > 0;
        }

        void AddTri(int a, int b, int c)
        {
            int t = alive.Count;
            tv.Add(a); tv.Add(b); tv.Add(c);
            alive.Add(true);
            edgeTri[Key(a, b)] = t; edgeTri[Key(b, c)] = t; edgeTri[Key(c, a)] = t;
            last = t;
        }

        public IMesh Run(IPolygon polygon, QualityOptions quality)
        {
            var mesh = new Mesh();
            var input = new List<Vertex>(polygon.Points);
            foreach (var s in polygon.Segments) { input.Add(s.v0); input.Add(s.v1); }
            if (input.Count == 0) return mesh;

            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var v in input)
            {
                minX = Math.Min(minX, v.X); maxX = Math.Max(maxX, v.X);
                minY = Math.Min(minY, v.Y); maxY = Math.Max(maxY, v.Y);
            }
            double d = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-6), cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            eps = d * 1e-10;
            // A triangle around everything starts the triangulation; its corners are indices 0..2.
            foreach (var (x, y) in new[] { (cx - 30 * d, cy - 30 * d), (cx + 30 * d, cy - 30 * d), (cx, cy + 30 * d) })
            {
                X.Add(x); Y.Add(y); V.Add(new Vertex(x, y));
            }
            AddTri(0, 1, 2);

            // Points go in in a shuffled (but fixed) order, which keeps the cavities small on
            // regular grids.
            var index = new Dictionary<Vertex, int>();
            var order = new List<Vertex>(input);
            var random = new Random(17);
            for (int i = order.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                var tmp = order[i]; order[i] = order[j]; order[j] = tmp;
            }
            foreach (var v in order)
                if (!index.ContainsKey(v)) index[v] = Insert(v.X, v.Y, v);
            foreach (var s in polygon.Segments)
            {
                int a = index[s.v0], b = index[s.v1];
                if (a >= 0 && b >= 0) Recover(a, b, 0);
            }
            Classify(polygon);

            // Only MaximumArea is read from quality, and refinement stops after 16 rounds or at
            // 200000 vertices, so larger triangles can remain and angles are not improved.
            // Triangle.NET keeps refining until no triangle exceeds the area bound and also
            // honours MinimumAngle.
            for (int round = 0; quality != null && quality.MaximumArea > 0 && round < 16 && X.Count < 200000; round++)
            {
                var centroids = new List<(double, double)>();
                for (int t = 0; t < alive.Count; t++)
                {
                    if (!alive[t] || removed[t]) continue;
                    int a = tv[3 * t], b = tv[3 * t + 1], c = tv[3 * t + 2];
                    if (Orient(a, b, X[c], Y[c]) / 2 > quality.MaximumArea)
                        centroids.Add(((X[a] + X[b] + X[c]) / 3, (Y[a] + Y[b] + Y[c]) / 3));
                }
                if (centroids.Count == 0) break;
                foreach (var (x, y) in centroids) Insert(x, y, null);
                Classify(polygon);
            }

            for (int t = 0; t < alive.Count; t++)
                if (alive[t] && !removed[t])
                    mesh.Triangles.Add(new Triangle(V[tv[3 * t]], V[tv[3 * t + 1]], V[tv[3 * t + 2]], labels[t]));
            return mesh;
        }

        int Locate(double x, double y)
        {
            int t = last;
            for (int steps = 0; steps < alive.Count; steps++)
            {
                bool moved = false;
                for (int i = 0; i < 3 && !moved; i++)
                {
                    int k = (i + steps) % 3, a = tv[3 * t + k], b = tv[3 * t + (k + 1) % 3];
                    if (Orient(a, b, x, y) < 0 && edgeTri.TryGetValue(Key(b, a), out int n)) { t = n; moved = true; }
                }
                if (!moved) return t;
            }
            // The walk went round in circles: search every triangle.
            for (t = 0; t < alive.Count; t++)
            {
                if (!alive[t]) continue;
                int a = tv[3 * t], b = tv[3 * t + 1], c = tv[3 * t + 2];
                if (Orient(a, b, x, y) >= 0 && Orient(b, c, x, y) >= 0 && Orient(c, a, x, y) >= 0) return t;
            }
            return last;
        }

        // Adds a point; returns its index, the index of a vertex already there, or -1 when it can't
        // be placed. The cavity never crosses a kept segment unless the point lies on it.
        int Insert(double x, double y, Vertex vertex)
        {
            int start = Locate(x, y);
            for (int k = 0; k < 3; k++)
            {
                int v = tv[3 * start + k];
                if (Math.Abs(X[v] - x) <= eps && Math.Abs(Y[v] - y) <= eps) return v;
            }
            int p = X.Count;
            X.Add(x); Y.Add(y); V.Add(vertex ?? new Vertex(x, y));

            var cavity = new List<int>();
            var inCavity = new HashSet<int>();
            var stack = new Stack<int>();
            var split = new List<(int, int)>();
            inCavity.Add(start); stack.Push(start);
            while (stack.Count > 0)
            {
                int c = stack.Pop();
                cavity.Add(c);
                for (int k = 0; k < 3; k++)
                {
                    int a = tv[3 * c + k], b = tv[3 * c + (k + 1) % 3];
                    if (!edgeTri.TryGetValue(Key(b, a), out int n) || inCavity.Contains(n)) continue;
                    bool on = OnEdge(a, b, x, y);
                    if (fixedEdges.Contains(UKey(a, b)))
                    {
                        if (!on) continue;
                        split.Add((a, b));
                    }
                    if (!on && !InCircle(n, x, y)) continue;
                    inCavity.Add(n); stack.Push(n);
                }
            }

            // The new triangles must all face the point; a cavity edge that doesn't is opened up.
            List<(int, int)> boundary;
            while (true)
            {
                boundary = new List<(int, int)>();
                int grow = -1;
                foreach (int c in cavity)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        int a = tv[3 * c + k], b = tv[3 * c + (k + 1) % 3];
                        bool hasN = edgeTri.TryGetValue(Key(b, a), out int n);
                        if (hasN && inCavity.Contains(n)) continue;
                        if (Orient(a, b, x, y) <= 0)
                        {
                            if (!hasN || fixedEdges.Contains(UKey(a, b)))
                            {
                                X.RemoveAt(p); Y.RemoveAt(p); V.RemoveAt(p);
                                return -1;
                            }
                            grow = n;
                        }
                        boundary.Add((a, b));
                    }
                }
                if (grow < 0) break;
                inCavity.Add(grow); cavity.Add(grow);
            }

            foreach (int c in cavity)
            {
                alive[c] = false;
                for (int k = 0; k < 3; k++) edgeTri.Remove(Key(tv[3 * c + k], tv[3 * c + (k + 1) % 3]));
            }
            foreach (var (a, b) in boundary) AddTri(a, b, p);
            foreach (var (a, b) in split)
            {
                fixedEdges.Remove(UKey(a, b));
                fixedEdges.Add(UKey(a, p));
                fixedEdges.Add(UKey(p, b));
            }
            return p;
        }

        // Makes a-b an edge of the triangulation and keeps it, splitting it where it isn't one.
        void Recover(int a, int b, int depth)
        {
            if (a == b) return;
            if (edgeTri.ContainsKey(Key(a, b)) || edgeTri.ContainsKey(Key(b, a)))
            {
                fixedEdges.Add(UKey(a, b));
                return;
            }
            for (int v = 3; v < X.Count; v++)
            {
                if (v != a && v != b && OnEdge(a, b, X[v], Y[v]))
                {
                    Recover(a, v, depth);
                    Recover(v, b, depth);
                    return;
                }
            }
            // After 24 levels of midpoint splits, the rest of the segment is left unkept, and
            // every split point is a new vertex. Unless conforming Delaunay is asked for,
            // Triangle.NET inserts each segment whole as a constrained edge without adding
            // vertices.
            if (depth > 24) return;
            int m = Insert((X[a] + X[b]) / 2, (Y[a] + Y[b]) / 2, null);
            if (m < 0 || m == a || m == b) return;
            Recover(a, m, depth + 1);
            Recover(m, b, depth + 1);
        }

        // Removes what lies outside the segments (everything reachable from the outer triangle
        // without crossing one) and in holes, then floods region labels from their seeds.
        void Classify(IPolygon polygon)
        {
            removed = new bool[alive.Count];
            labels = new int[alive.Count];
            var seeds = new List<int>();
            for (int t = 0; t < alive.Count; t++)
                if (alive[t] && (tv[3 * t] < 3 || tv[3 * t + 1] < 3 || tv[3 * t + 2] < 3)) seeds.Add(t);
            // With no segments at all, the whole hull of the points is kept.
            Flood(seeds, fixedEdges.Count > 0, t => !removed[t], t => removed[t] = true);
            foreach (var hole in polygon.Holes)
                Flood(new List<int> { Locate(hole.X, hole.Y) }, true, t => !removed[t], t => removed[t] = true);
            foreach (var region in polygon.Regions)
            {
                var seen = new HashSet<int>();
                Flood(new List<int> { Locate(region.point.X, region.point.Y) }, true,
                    t => !removed[t] && seen.Add(t), t => labels[t] = region.id);
            }
        }

        void Flood(List<int> seeds, bool spread, Func<int, bool> take, Action<int> mark)
        {
            var stack = new Stack<int>();
            foreach (int s in seeds)
                if (take(s)) { mark(s); stack.Push(s); }
            while (spread && stack.Count > 0)
            {
                int c = stack.Pop();
                for (int k = 0; k < 3; k++)
                {
                    int a = tv[3 * c + k], b = tv[3 * c + (k + 1) % 3];
                    if (fixedEdges.Contains(UKey(a, b)) || !edgeTri.TryGetValue(Key(b, a), out int n)) continue;
                    if (take(n)) { mark(n); stack.Push(n); }
                }
            }
        }
    }
}
