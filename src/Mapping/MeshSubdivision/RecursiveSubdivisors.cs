/*
 * Mesh subdividers that split triangles into four through shared edge midpoints. One splits every
 * triangle once; the others repeat the split until each triangle passes a test. The recursive base
 * overrides AddNewTriangle to write a passing triangle into the index list and push a failing one
 * onto a stack, then pops and splits until the stack is empty. One test is a maximum edge length.
 * The other is a height check against the map that samples edge midpoints and accepts very small
 * or degenerate triangles.
 */
using System.Collections.Generic;
using System.Linq;
using En = System.Linq.Enumerable;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping.MeshSubdivision
{
    public abstract class RecursiveSubdivisor : Subdivisor4
    {
        /// <summary>
        /// Decides whether a triangle is written as it is; returning true is the only way splitting
        /// stops for that triangle.
        /// </summary>
        protected abstract bool IsConformingTriangle(Tri tri);

        /// <summary>
        /// Stack of triangles still to split. It grows inside SubdivideTriangle, whose children
        /// come back through AddNewTriangle.
        /// </summary>
        protected List<Tri> nonconformingTris;

        public RecursiveSubdivisor(Mesh mesh) : base(mesh) { }

        public RecursiveSubdivisor(Mesh mesh, Matrix4x4 localToWorldMatrix) : base(mesh, localToWorldMatrix) { }

        protected override void AddNewTriangle(Tri tri)
        {
            if (IsConformingTriangle(tri))
            {
                indices.Add(tri.i1);
                indices.Add(tri.i2);
                indices.Add(tri.i3);
            }
            else
            {
                nonconformingTris.Add(tri);
            }
        }

        public override void Subdivide()
        {
            newVertices = new Dictionary<uint, int>();
            nonconformingTris = new List<Tri>();

            // Every original triangle is tested once, and passing ones go straight to the index
            // list.
            int[] oldTris = mesh.triangles;
            for (int i = 0; i < oldTris.Length; i += 3)
            {
                int i1 = oldTris[i];
                int i2 = oldTris[i + 1];
                int i3 = oldTris[i + 2];
                Tri tri = new Tri(i1, i2, i3);
                AddNewTriangle(tri);

                //Do initial division of triangle pool, collecting triangles with metrics that are over the limit during the check.
            }

            while (nonconformingTris.Count > 0)
            {
                // last is read before the split, so RemoveAt drops the parent even though failing
                // children were appended after it during the call.
                int last = nonconformingTris.Count - 1;
                SubdivideTriangle(nonconformingTris[last]);
                nonconformingTris.RemoveAt(last);
            }

            ApplyChanges();
            CleanUp();
        }
    }

    public class RecursiveEdgeLengthSubdivisor : RecursiveSubdivisor
    {
        protected float maxEdge;

        public RecursiveEdgeLengthSubdivisor(Mesh mesh, float maxEdge) : base(mesh)
        {
            this.maxEdge = maxEdge;
        }

        /// <summary>
        /// Example with maxEdge 1: an edge of length 3 halves to 1.5 and then to 0.75, so it passes
        /// after two levels of splitting.
        /// </summary>
        protected override bool IsConformingTriangle(Tri tri)
        {
            var v1 = vertices[tri.i1];
            var v2 = vertices[tri.i2];
            var v3 = vertices[tri.i3];

            if (Vector3.Distance(v1, v2) > maxEdge) return false;
            if (Vector3.Distance(v2, v3) > maxEdge) return false;
            if (Vector3.Distance(v3, v1) > maxEdge) return false;

            return true;
        }
    }

    public class RecursiveHeightLimitSubdivisor : RecursiveSubdivisor
    {
        protected float maxHeightDiff;
        protected float areaLimit;

        protected bool trSet;
        protected Matrix4x4 locToWorld;
        protected Matrix4x4 worldToLoc;

        /// <summary>
        /// Only the mesh goes to the base, so vertices stay in local space. Without a transform
        /// both matrices are identity, and heights are queried at local positions.
        /// </summary>
        public RecursiveHeightLimitSubdivisor(Mesh mesh, float maxHeightDiff, float areaLimit = 1f,Transform transform = null) : base(mesh)
        {
            this.maxHeightDiff = maxHeightDiff;
            this.areaLimit = areaLimit;

            trSet = transform != null;
                locToWorld = trSet ? transform.localToWorldMatrix : Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
                worldToLoc = trSet ? transform.worldToLocalMatrix : Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        }

        protected override Vector3 GetNewVertexPosition(Vector3 oldVert1, Vector3 oldVert2)
        {
            Vector3 newVert = (oldVert1 + oldVert2) * 0.5f;
            // Midpoints are moved onto the map height, so later checks compare real terrain
            // samples.
            newVert.y = GetHeight(newVert);

            return newVert;
        }

        protected override bool IsConformingTriangle(Tri tri)
        {
            Vector3 v1 = vertices[tri.i1];
            Vector3 v2 = vertices[tri.i2];
            Vector3 v3 = vertices[tri.i3];

            // Triangles counted as malformed are accepted at once, which lets splitting end once
            // triangles get small.
            if (IsMalformed(v1, v2, v3))
                return true;

            // Example with maxHeightDiff 2: corner heights 0, 1 and 3 fail on the pair 3 and 0.
            if (Mathf.Abs(v1.y - v2.y) > maxHeightDiff)
                return false;

            if (Mathf.Abs(v2.y - v3.y) > maxHeightDiff)
                return false;

            if (Mathf.Abs(v3.y - v1.y) > maxHeightDiff)
                return false;

            //--------------
            // Edge check
            //--------------

            if (!IsConformingEdge(v1, v2) || !IsConformingEdge(v2, v3) || !IsConformingEdge(v3, v1))
            {
                return false;
            }

            // Reaching here means the corner heights and every edge's sampled midpoint lie within
            // the limit.
            return true;
        }

        /// <summary>
        /// Converts to world space, replaces y with the map height there, converts back and keeps
        /// only the local y.
        /// </summary>
        float GetHeight(Vector3 point)
        {
                   //      transform local ---------------->  world
                        Vector3 worldPos = locToWorld.MultiplyPoint3x4(point);
                                worldPos.y = MapHeightQueries.GetHeightAt(worldPos);
                        point = worldToLoc.MultiplyPoint3x4(worldPos);

            return point.y;
        }

        bool IsConformingEdge(Vector3 v1, Vector3 v2)
        {
            //Get average point.
            Vector3 midpoint = (v1 + v2) * 0.5f;

            //Get height at that point.
            float midHeight = GetHeight(midpoint);

            // Example with maxHeightDiff 2: ends at 4 and 5 with terrain 9 between them fail here,
            // although the ends differ by only 1.
            if (Mathf.Abs(v1.y - midHeight) > maxHeightDiff) return false;
            if (Mathf.Abs(v2.y - midHeight) > maxHeightDiff) return false;

            return true;
        }

        bool IsMalformed(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            //Degenrate triangle, texelSize quadrant, we just hit terrain resolution limit.

            if (v1.x == v2.x && v1.z == v2.z) return true;
            if (v2.x == v3.x && v2.z == v3.z) return true;
            if (v3.x == v1.x && v3.z == v1.z) return true;

            float a = Vector3.Distance(v1, v2);
            float b = Vector3.Distance(v2, v3);
            float c = Vector3.Distance(v1, v3);

            //Copied from Heron's formula minus alpha factor.
            float area = Mathf.Sqrt((2 * a * b + 2 * b * c + 2 * c * a - a * a - b * b - c * c) / 16);

            // A value below areaLimit, 1 by default, marks the triangle as malformed, so it is no
            // longer split.
            if (area < areaLimit) return true;

            return false;
        }
    }

    /// <summary>
    /// Splits each triangle into three corner triangles and one centre triangle on the edge
    /// midpoints, all keeping the parent's winding. Example: one triangle becomes four with three
    /// new vertices, and a neighbour on the same edge reuses that edge's midpoint.
    /// </summary>
    public class Subdivisor4 : MeshSubdivisorBase
    {
        public Subdivisor4(Mesh mesh)
        {
            this.mesh = mesh;
            this.localToWorldMatrix = Matrix4x4.identity;

            // mesh and the matrix must be set before InitArrays, which reads both.
            InitArrays();
        }

        public Subdivisor4(Mesh mesh, Matrix4x4 localToWorldMatrix)
        {
            this.mesh = mesh;
            this.localToWorldMatrix = localToWorldMatrix;
            InitArrays();
        }

        protected virtual void SubdivideStep(int ii, int[] oldTris)
        {
            int i1 = oldTris[ii];
            int i2 = oldTris[ii + 1];
            int i3 = oldTris[ii + 2];
            Tri tri = new Tri(i1, i2, i3);
            SubdivideTriangle(tri);
        }

        protected virtual void SubdivideTriangle(Tri tri)
        {
            int midpoint12 = GetNewVertex4(tri.i1, tri.i2);
            int midpoint23 = GetNewVertex4(tri.i2, tri.i3);
            int midpoint31 = GetNewVertex4(tri.i3, tri.i1);

            Tri t1 = new Tri(tri.i1, midpoint12, midpoint31);
            Tri t2 = new Tri(tri.i2, midpoint23, midpoint12);
            Tri t3 = new Tri(tri.i3, midpoint31, midpoint23);
            Tri t4 = new Tri(midpoint12, midpoint23, midpoint31);

            AddNewTriangle(t1);
            AddNewTriangle(t2);
            AddNewTriangle(t3);
            AddNewTriangle(t4);
        }

        public override void Subdivide()
        {
            // The midpoint cache is reset per run, and each original triangle is split exactly
            // once here.
            newVertices = new Dictionary<uint, int>();

            int[] oldTris = mesh.triangles;
            for (int i = 0; i < oldTris.Length; i += 3)
            {
                SubdivideStep(i, oldTris);
            }

            ApplyChanges();
            CleanUp();
        }
    }
}
