/*
 * Refines a terrain-following mesh by repeatedly splitting triangles across edges whose endpoint
 * heights differ by more than a limit. Subdivide maps each undirected edge to the triangles using
 * it. It then works in passes: every triangle on a nonconforming edge is split into four, that
 * edge is dropped from the map, and the children's edges are registered for the next pass. A set
 * of standing triangles replaces each split parent by its children, and only that set is written
 * back as the mesh's index list. New midpoints are snapped to the map height, optionally through a
 * transform's local and world matrices.
 */
using System.Collections.Generic;
using System.Linq;
using En = System.Linq.Enumerable;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping.MeshSubdivision
{
    public class EdgeSubdivisor : MeshSubdivisorBase
    {
        /// <summary>
        /// Undirected edge between two vertex indices. It is the key of the edge map, so both
        /// triangles sharing a side find the same entry.
        /// </summary>
        protected class Edge
        {
            public int i1;
            public int i2;

            public Edge(int i1, int i2)
            {
                this.i1 = i1;
                this.i2 = i2;
            }

            /// <summary>
            /// Two edges match when each endpoint of this one appears in the other, so Edge(3,7)
            /// equals Edge(7,3).
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as Edge;
                if (other == null)
                {
                    return false;
                }

                if (i1 != other.i1 && i1 != other.i2)
                {
                    return false;
                }
                if (i2 != other.i1 && i2 != other.i2)
                {
                    return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                // Packs the smaller index into the high 16 bits and the larger into the low bits,
                // so both orders hash alike: (3,7) and (7,3) both give 3 << 16 | 7 = 196615.
                uint equivIndex = (uint) (Mathf.Min(i1, i2) << 16 | Mathf.Max(i1, i2));
                return equivIndex.GetHashCode();
            }
        }

        /// <summary>
        /// Maps each undirected edge to every triangle that contains it; a border edge has one
        /// triangle, an interior edge usually two.
        /// </summary>
        protected Dictionary<Edge, HashSet<Tri>> edgeDictionary;

        /// <summary>
        /// Triangles that make up the result: the original triangles minus every split parent, plus
        /// all children.
        /// </summary>
        private HashSet<Tri> keptTris;

        protected float maxHeightDiff;

        protected bool     trSet;
        protected Transform transform;

        protected Matrix4x4 locToWorld;
        protected Matrix4x4 worldToLoc;

        /// <summary>
        /// The base matrix is set to identity before InitArrays reads it, so the vertex lists stay
        /// in mesh local space. The optional transform's matrices are captured once here and used
        /// only to query heights in world space.
        /// </summary>
        public EdgeSubdivisor(
            Mesh mesh,
            float maxHeightDiff,
            Transform transform = null)
        {
            this.mesh = mesh;
            this.localToWorldMatrix = Matrix4x4.identity;
            InitArrays();

            this.maxHeightDiff = maxHeightDiff;

            trSet = transform != null;
            if (trSet)
            {
                this.transform = transform;
                locToWorld = transform.localToWorldMatrix;
                worldToLoc = transform.worldToLocalMatrix;
            }
        }

        public override void Subdivide()
        {
            // The midpoint cache is reset per run, so each split edge gets one shared new vertex
            // however many triangles split across it.
            newVertices = new Dictionary<uint, int>();
            edgeDictionary = new Dictionary<Edge, HashSet<Tri>>();
            keptTris = new HashSet<Tri>();

            List<Tri> allTris = GetInitialTriangles();
            // The edge map is filled from the original triangles, while the kept set below also
            // starts with them; each subdivided parent is dropped from it in favour of its children.
            ParseTrianglesToDictionary(allTris);

            int[] oldTris = mesh.triangles;
            for (int i = 0; i < oldTris.Length; i += 3)
            {
                int   i1  = oldTris[i];
                int   i2  = oldTris[i + 1];
                int   i3  = oldTris[i + 2];
                Tri tri = new Tri(i1, i2, i3);
                keptTris.Add(tri);
            }

            List<Edge> edgesToRemove = new List<Edge>();
            List<Tri>  trisToAdd     = new List<Tri>();
            bool        isDone       = true;

            // Each pass tests every edge in the map. A nonconforming edge has all its triangles
            // split, so the neighbour across it is split at the same midpoint too. The map is not
            // changed inside the foreach; removals and new edges are applied after it. Children's
            // edges are tested on the next pass, and the loop ends on the first pass that creates
            // no triangles.
            do
            {
                //For every edge that is not conforming:
                foreach (Edge e in edgeDictionary.Keys)
                {
                    if (!IsConformingEdge(e))
                    {
                        // A triangle with two nonconforming edges is split once per edge in the
                        // same pass. The repeated children are equal Tri values and are filtered
                        // out in SubdivideTriangle.
                        SubdivideEdge(e, edgeDictionary[e], trisToAdd);
                        edgesToRemove.Add(e);
                    }
                }

                //Remove edges that were subdivided.
                edgesToRemove.ForEach(e => edgeDictionary.Remove(e));

                //Parse new triangles into dictionary.
                ParseTrianglesToDictionary(trisToAdd);

                //Set loop flag (if we subdivided all nonconforming edges, end loop).
                isDone = trisToAdd.Count == 0;

                //Clear list.
                edgesToRemove.Clear();
                trisToAdd.Clear();
            }
            while (!isDone);

            // Surviving triangles only become indices here. HashSet enumeration order is not
            // defined, so the output triangle order need not follow the input.
            foreach (Tri t in keptTris)
                AddNewTriangle(t);

            ApplyChanges();
            // After CleanUp the working lists are null, so a second Subdivide on this instance has
            // no vertex data to work with.
            CleanUp();
        }

        protected virtual void SubdivideEdge(Edge edge, HashSet<Tri> sharingTris, List<Tri> trisToParse)
        {
            // Every triangle touching the edge is split into four, and the midpoint cache makes
            // them reuse one vertex on this edge.
            sharingTris.ForEach(t => SubdivideTriangle(t, trisToParse));
        }

        protected virtual bool IsConformingEdge(Edge edge)
        {
            Vector3 v1 = vertices[edge.i1];
            Vector3 v2 = vertices[edge.i2];

            //Should never happen.
            if (IsOnSameXZPos(v1, v2))
                return true;

            // Example with maxHeightDiff 2: endpoint heights 10 and 13 differ by 3, so the edge is
            // split; 10 and 11.5 would pass.
            if (Mathf.Abs(v1.y - v2.y) > maxHeightDiff)
            {
                return false;
            }

            return true;
        }

        bool IsOnSameXZPos(Vector3 v1, Vector3 v2)
        {
            return v1.x == v2.x && v1.z == v2.z;
        }

        /// <summary>
        /// Same four-way split as Subdivisor4, but the children go into the pass list and the kept
        /// set instead of straight into indices.
        /// </summary>
        protected virtual void SubdivideTriangle(Tri tri, List<Tri> triList)
        {
            int midpoint12 = GetNewVertex4(tri.i1, tri.i2);
            int midpoint23 = GetNewVertex4(tri.i2, tri.i3);
            int midpoint31 = GetNewVertex4(tri.i3, tri.i1);

            Tri t1 = new Tri(tri.i1, midpoint12, midpoint31);
            Tri t2 = new Tri(tri.i2, midpoint23, midpoint12);
            Tri t3 = new Tri(tri.i3, midpoint31, midpoint23);
            Tri t4 = new Tri(midpoint12, midpoint23, midpoint31);

            // The parent leaves the result set here; if the same parent is split again later in
            // the pass, this removal does nothing.
            keptTris.Remove(tri);

            // Tri is a struct with field-by-field equality. A child already made by splitting the
            // same parent across another edge is therefore found and not added twice, because the
            // midpoint cache returns the same indices each time.
            if (!triList.Contains(t1))
            {
                keptTris.Add(t1);
                triList.Add(t1);
            }

            if (!triList.Contains(t2))
            {
                keptTris.Add(t2);
                triList.Add(t2);
            }

            if (!triList.Contains(t3))
            {
                keptTris.Add(t3);
                triList.Add(t3);
            }

            if (!triList.Contains(t4))
            {
                keptTris.Add(t4);
                triList.Add(t4);
            }
        }

        protected override Vector3 GetNewVertexPosition(Vector3 oldVert1, Vector3 oldVert2)
        {
            Vector3 newVert = (oldVert1 + oldVert2) *.5f;

            // Without a transform, the vertex positions are used directly for the height query.
            if (!trSet)
            {
                newVert.y = MapHeightQueries.GetHeightAt(newVert);
                return newVert;
            }


            //   transform local ---------------->  world
            Vector3 worldPos = locToWorld.MultiplyPoint3x4(newVert);
                    // Only y is replaced in world space, so if the transform tilts the y axis,
                    // mapping back can also move the local x and z.
                    worldPos.y = MapHeightQueries.GetHeightAt(worldPos);

            newVert = worldToLoc.MultiplyPoint3x4(worldPos);

            return newVert;
        }

        /// <summary>
        /// Builds one Tri per index triple in buffer order; Subdivide uses the list to seed the
        /// edge map.
        /// </summary>
        protected List<Tri> GetInitialTriangles()
        {
            int[]       tris   = mesh.triangles;
            List<Tri> allTris = new List<Tri>();
            for (int i = 0; i < tris.Length; i += 3)
            {
                int   i1  = tris[i];
                int   i2  = tris[i + 1];
                int   i3  = tris[i + 2];
                Tri tri = new Tri(i1, i2, i3);

                allTris.Add(tri);
            }

            return allTris;
        }

        /// <summary>
        /// Registers all three sides of each triangle; a side shared with an existing triangle
        /// joins that entry instead of making a new one.
        /// </summary>
        protected void ParseTrianglesToDictionary(List<Tri> triangles)
        {
            for (int i = 0; i < triangles.Count; i++)
            {
                Tri tri = triangles[i];
                Edge e1 = new Edge(tri.i1, tri.i2);
                Edge e2 = new Edge(tri.i2, tri.i3);
                Edge e3 = new Edge(tri.i3, tri.i1);

                AddEdge(e1, tri);
                AddEdge(e2, tri);
                AddEdge(e3, tri);
            }
        }

        protected void AddEdge(Edge edge, Tri tri)
        {
            // A new edge gets a set holding this triangle, while an existing one gains it; the set
            // ignores a repeat of the same triangle.
            if (!edgeDictionary.ContainsKey(edge))
            {
                edgeDictionary.Add(edge, new HashSet<Tri>() {tri});
                return;
            }

            edgeDictionary[edge].Add(tri);
        }
    }
}
