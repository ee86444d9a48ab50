/*
 * Builds the distant landscape around the playable map. The square region given by size, minus the
 * map path, is triangulated on a regular grid, and its heights come from a height map.
 * AlignVertices blends from the map's own height near its bounds to the far height map further
 * out. ClipShapeToFarscape lets other code reuse the same region. The scene instance is reached
 * through active, and the geometry constants are shared statically.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping
{
    public partial class SceneFarscape : MonoBehaviour
    {
        public Material farscapeMat;
        public Material underlayerMat;

        public float maxHeight = 250;

        public Texture2D heightMap;

        private static SceneSingletonAccessor<SceneFarscape> ia = new SceneSingletonAccessor<SceneFarscape>();
        public static SceneFarscape active { get { return ia.instance; } }

        public const int   vertices = 128;
        public const float size     = 32768;
        /// <summary>
        /// With 128 and 32768 this gives 256 world units between grid points and between boundary
        /// points.
        /// </summary>
        public static float geoStep { get { return size / vertices; } }

        /// <summary>
        /// Builds the landscape root on the farscape layer with the tessellated farscape meshes
        /// plus one flat underlayer quad covering the full size square.
        /// </summary>
        public GameObject Generate()
        {
            GameObject landscapeGO = new GameObject("Farscape");
            landscapeGO.layer = GLOBALS.LAYER_FARSCAPE_BIT_OFFSET;
            List<Mesh> meshes = GenerateFarscapeMesh();
            MeshObjectGenerator mog = new MeshObjectGenerator("farscape", GLOBALS.LAYER_FARSCAPE_BIT_OFFSET, meshes, farscapeMat);
            mog.Generate()
                .ForEach(r =>
                         {
                             r.transform.SetParent(landscapeGO.transform);
                         });

            Mesh underlayerMesh = MeshGenerator.MakeQuadXZMesh(size, size);
            MeshObjectGenerator mog2 = new MeshObjectGenerator("farscapeUnderlayer", GLOBALS.LAYER_FARSCAPE_BIT_OFFSET, underlayerMesh, underlayerMat);
            GameObject goUnderLayer = mog2.Generate(MeshObjectGenerator.mogType.Renderer)[0];
            // Placed 20 units below the root's origin.
            goUnderLayer.transform.position = Vector3.down*20f;
            goUnderLayer.transform.SetParent(landscapeGO.transform);

            return landscapeGO;
        }

        public static List<MShape> GetFarscapeShape()
        {
            List<Vector3> bounds = Math3d.Construct.MakeRectangle(Vector3.zero, size, size, 0f);

            List<Vector3> path = MapInfo.GetPath();

            ShapeClip clip = new ShapeClip();

            clip.AddPath(bounds, ShapeClip.PathType.Subject);
            clip.AddPath(path, ShapeClip.PathType.Clip);

            // Subtracting the map path from the full square leaves the area outside the playable
            // map.
            clip.Execute(ShapeClip.CutType.Diff);

            return clip.result_mShapes;
        }

        public static List<MShape> ClipShapeToFarscape(List<MShape> shapes)
        {
            ShapeClip clip = new ShapeClip();

            clip.AddShapes(shapes, ShapeClip.PathType.Subject);
            clip.AddShapes(GetFarscapeShape(), ShapeClip.PathType.Clip);
            // Keeps only the parts of the given shapes that lie in the farscape area.
            clip.Execute(ShapeClip.CutType.Intersect);

            return clip.result_mShapes;
        }

        public void AlignVertices(Mesh mesh)
        {
            // mesh.vertices returns a copy, so the edited array must be assigned back.
            Vector3[] verts = mesh.vertices;
            AlignVertices(verts);

            mesh.vertices = verts;
        }

        public void AlignVertices(Vector3[] verts)
        {
            // UVs span the full size square, the same mapping GenerateFarscapeMesh stores on its
            // meshes.
            Vector2[] uv = MeshUtilities.UVCoordinatesByBounds(verts, new Bounds(Vector3.zero, new Vector3(size, 1, size)), MeshUtilities.eAxisSizeMethod.ByMax);

            AlignVertices(verts, uv);
        }

        /// <summary>
        /// Heights come from the far height map at each vertex's UV, blended from the map's own
        /// height at the nearest point of the map bounds, over one map extent beyond its edge.
        /// </summary>
        public void AlignVertices(Vector3[] verts, Vector2[] uv)
        {
            Bounds mapBounds = MapInfo.GetBounds();
            for (int i = 0; i < verts.Length; i++)
            {
                // The red channel scaled by maxHeight gives the far height, 0 to 250 by default.
                float farHeight = heightMap.GetPixelBilinear(uv[i].x, uv[i].y).r * maxHeight;
                float mapHeight = MapHeightQueries.GetHeightAt(mapBounds.ClosestPoint(verts[i]));
                verts[i].y = Mathf.Lerp(mapHeight, farHeight, GetBlendT(verts[i], mapBounds.extents, 1f));
            }
        }

        private float GetBlendT(Vector3 worldPos, Vector3 extents, float distDivisor)
        {
            // Example: extents.x 500 and x = 750 give (750 - 500) / 500 = 0.5. Points inside the
            // bounds give a negative value that is clamped to 0, and from x = 1000 outward the
            // result is 1. The larger of the x and z values wins.
            float distFromEdgeX = (Mathf.Abs(worldPos.x) - extents.x) / extents.x;
            float distFromEdgeZ = (Mathf.Abs(worldPos.z) - extents.z) / extents.z;
            float t = Mathf.Max(distFromEdgeX, distFromEdgeZ) / distDivisor;

            return Mathf.Clamp01(t);
        }

        private List<Mesh> GenerateFarscapeMesh()
        {
            List<MShape> shapes = GetFarscapeShape();
            // Interior grid points and the tessellated boundaries use the same geoStep spacing.
            List<Vector3> gridPoints = Math3d.Queries.GetRegularPointsInShape(shapes, geoStep, geoStep);
            shapes = shapes.Select(s => MShapeUtil.TesselateBoundaries(s, geoStep)).ToList();

            TriangleNETGeometry triGen = new TriangleNETGeometry();
            triGen.AddShapes(shapes);
            triGen.AddPoints(gridPoints);
            triGen.Generate();

            List<Mesh> meshes = triGen.GetMeshData().ReconstructUnityMesh();

            //Realign meshes.
            foreach (Mesh mesh in meshes)
            {
                Vector3[] verts = mesh.vertices;
                // UVs are taken from the flat positions before the heights change, so the height
                // map lookup does not depend on terrain height.
                Vector2[] uv = MeshUtilities.UVCoordinatesByBounds(verts, new Bounds(Vector3.zero, new Vector3(size, 1, size)), MeshUtilities.eAxisSizeMethod.ByMax);
                mesh.uv = uv;

                AlignVertices(verts, uv);
                mesh.vertices = verts;
            }

            return meshes;
        }

        private void OnDrawGizmos()
        {
            Bounds bounds = new Bounds(Vector3.zero, new Vector3(size, 1, size));
            // Draws the outline of the full square in red.
            Visualizer.basics(eVisType.Gizmo).BoundsXZ(bounds, Color.red);
        }
    }
}
