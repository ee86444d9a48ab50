/*
 * Builds road strip meshes along MPaths. A cross-section of markup points is placed at each path
 * point along its right-hand direction, giving one vertex row per point. Adjacent rows are joined
 * into quads, vertices can be dropped onto the heightmap, and vertex alpha fades to zero at both
 * ends. If meshTransform is set, vertices are built in its local space.
 */
using UnityEngine;
using meldefen.Meshing;
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Mapping
{
    public class RoadMeshGenerator
    {
        /// <summary>
        /// Describes one vertex of the cross-section. xOffset is the lateral distance along the
        /// right vector, uvX goes to UV channel 0, uv4X goes to channel 3, and uvComp scales the V
        /// coordinate.
        /// </summary>
        protected class RoadMarkupPoint
        {
            public float xOffset;
            public float uvX;
            public float uv4X;
            public float uvComp;

            public RoadMarkupPoint(float xOffset, float uvX, float uv4X, float uvComp = 1f)
            {
                this.xOffset = xOffset;
                this.uvX = uvX;
                this.uv4X = uv4X;
                this.uvComp = uvComp;
            }
        }

        public Transform meshTransform;
        public RoadParameters roadParams;
        public bool alignVerticesToHeightmap = true;

        public RoadMeshGenerator(RoadParameters roadParams, Transform meshTransform = null)
        {
            this.roadParams = roadParams;
            this.meshTransform = meshTransform;
        }

        public Mesh GenerateMesh(List<MPath> paths, float width)
        {
            // Each path is meshed on its own, and the results are combined into one mesh.
            IEnumerable<Mesh> meshes = paths.Select(p => GenerateMesh(p, width));
            return MeshCombiner.CombineMeshes(meshes.ToList());
        }

        public Mesh GenerateMesh(MPath path, float width)
        {
            // width is a half-width: the five points span -width to width, so the strip is 2 ×
            // width across. U runs from 0 on the left to 1 on the right.
            List<RoadMarkupPoint> roadPoints = new List<RoadMarkupPoint>()
            {
            new RoadMarkupPoint(-width, 0, 0),
            new RoadMarkupPoint(-width / 2, 0.25f, 0),
            new RoadMarkupPoint(0, 0.5f, 0),
            new RoadMarkupPoint(width / 2, 0.75f, 0),
            new RoadMarkupPoint(width, 1, 0),
            };

            MPath newPath = GetPathWithEndings(path, roadParams.endBlendLength);
            // V repeats once for every 2 × width of path length. With width 3, the strip is 6
            // across and V rises by 1 every 6 units.
            float totalUVDistance = width * 2f;

            return GeneratePathMesh(newPath, roadPoints, totalUVDistance, true);
        }

        protected Mesh GeneratePathMesh(MPath path, List<RoadMarkupPoint> roadMarkup, float uvTileLength, bool addEndingBlend)
        {
            Mesh mesh = new Mesh();
            mesh.name = "RoadPathMesh";

            int rowLength = roadMarkup.Count;
            int colLength = path.Count - 1;

            List<int> triangles = new List<int>((rowLength - 1) * colLength * 2);
            List<Vector3> vertices = new List<Vector3>(rowLength * (colLength + 1));
            List<Vector2> uvs = new List<Vector2>(vertices.Count);
            List<Vector2> uv4 = new List<Vector2>(vertices.Count);
            List<Vector3> normals = new List<Vector3>(vertices.Count);
            List<Color> colors = new List<Color>(vertices.Count);

            float uvDistance = 0;
            int offsetCounter = 0;
            for (int j = 0; j < path.Count; j++)
            {
                bool isLast = j == path.Count - 1;
                Vector3 p_fw = path.points[j];
                Vector3 p_bw = path.points[isLast ? j - 1 : j + 1];
                if (meshTransform != null)
                {
                    p_fw = meshTransform.InverseTransformPoint(p_fw);
                    p_bw = meshTransform.InverseTransformPoint(p_bw);
                }

                Vector3 tangent = isLast ? p_fw - p_bw : p_bw - p_fw;
                // A zero tangent gives no right vector, so the point gets no row. offsetCounter is
                // not advanced either, which keeps the triangle indexing below consistent.
                if (tangent.magnitude == 0) // means path points are sticked together
                {
                    continue;
                }

                Vector3 right = tangent.GetNormOrtoRight(); ;
                for (int i = 0; i < rowLength; i++)
                {
                    RoadMarkupPoint rMark = roadMarkup[i];
                    Vector3 vertexPos = right * rMark.xOffset + p_fw;
                    Vector2 uv = new Vector2(rMark.uvX, uvDistance / uvTileLength * rMark.uvComp);
                    Vector2 uv4V = new Vector2(rMark.uv4X, 0f);
                    Vector3 normal = Vector3.up;

                    // Alpha is 0 on the first and last path points and 1 elsewhere. It only has an
                    // effect when addEndingBlend makes the colors be set.
                    Color color = Color.white._SwitchAlpha(isLast || j == 0 ? 0 : 1);

                    vertices.Add(vertexPos);
                    uvs.Add(uv);
                    uv4.Add(uv4V);
                    normals.Add(normal);
                    colors.Add(color);
                }

                // The distance to the next point is added after the row is built, so V at each row
                // is the path length covered before it.
                uvDistance += tangent.magnitude;
                offsetCounter++;
            }

            int offset = 0;
            // Rows are stored one after another, with rowLength vertices each. offset is the
            // bottom-left vertex of the current quad, and the vertex above it is offset +
            // rowLength. The extra increment after each row skips the last vertex, which starts no
            // quad. With rowLength 5, row 0 uses offsets 0 to 3 and the next row starts at 5.
            for (int k = 0; k < offsetCounter - 1; k++)
            {
                for (int i = 0; i < rowLength - 1; i++)
                {
                    //            * tr
                    // bl *
                    int bl = offset;
                    int br = offset + 1;
                    int tr = offset + 1 + rowLength;
                    int tl = offset + rowLength;
                    // Each quad gets two triangles with the same winding: tr-br-bl and bl-tl-tr.
                    triangles.Add(tr);
                    triangles.Add(br);
                    triangles.Add(bl);
                    triangles.Add(bl);
                    triangles.Add(tl);
                    triangles.Add(tr);
                    offset++;
                }

                offset++;
            }

            if (alignVerticesToHeightmap)
                VariableAlign(vertices);

            mesh.SetVertices(vertices);
            mesh.SetUVs(0, uvs);
            mesh.SetUVs(3, uv4);
            mesh.SetNormals(normals);
            if (addEndingBlend)
                mesh.SetColors(colors);
            mesh.SetTriangles(triangles, 0);
            mesh.RecalculateBounds();
            mesh.RecalculateTangents();
            mesh.Optimize();

            return mesh;
        }

        protected void VariableAlign(IList<Vector3> vertices)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector3 vertice = vertices[i];
                // Vertices may be in meshTransform local space at this point, so they are
                // converted to world positions for the query and back afterwards.
                if (meshTransform != null)
                    vertice = meshTransform.TransformPoint(vertice);
                float height = MapHeightQueries.GetHeightAt(vertice);
                // Positive heights are lifted by 0.05. Negative heights are replaced by a value
                // from 0.05 to 0.1 that rises with depth and reaches 0.1 at depth 3; for example,
                // -1.5 gives Lerp(0.05, 0.1, 0.5) = 0.075. A height of exactly 0 stays 0.
                if (height > 0)
                    height += 0.05f;
                if (height < 0)
                    height = Mathf.Lerp(0.05f, 0.1f, Mathf.Abs(height) / 3f);
                vertice = Vector3.up * height + vertice._XZ();
                if (meshTransform != null)
                    vertice = meshTransform.InverseTransformPoint(vertice);
                vertices[i] = vertice;
            }
        }

        /// <summary>
        /// Adds a point endingLength in from each end of an open path, so the zero-alpha end rows
        /// blend over that distance: A, B, C becomes A, A', B, C', C. The path needs at least two
        /// points. MoveTowards stops at the neighbouring point, so a shorter end segment produces
        /// duplicate points, and GeneratePathMesh skips one of them as a zero tangent.
        /// </summary>
        protected MPath GetPathWithEndings(MPath mPath, float endingLength)
        {
            if (mPath.isClosed)
                return mPath;

            Vector3 start = Vector3.MoveTowards(mPath.points[0], mPath.points[1], endingLength);
            Vector3 end = Vector3.MoveTowards(mPath.points[mPath.Count - 1], mPath.points[mPath.Count - 2], endingLength);
            List<Vector3> range = mPath.points.GetRange(1, mPath.Count - 2);
            List<Vector3> newPath = new List<Vector3>()
            {
                mPath.First,
                start
            };
            newPath.AddRange(range);

            newPath.Add(end);
            newPath.Add(mPath.Last);
            return new MPath(newPath, false);
        }
    }
}
