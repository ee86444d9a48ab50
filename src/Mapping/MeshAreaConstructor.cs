/*
 * Turns a set of XZ shapes into meshes. Shapes are queued through AddPath or AddShape. Generate
 * then triangulates each shape with TriangleNET from its boundary, holes and any extra points.
 * Every resulting mesh is post-processed (height alignment, normals, UVs, edge blending), and the
 * meshes are optionally merged into one. Blend settings must be set before AddShape, which reads
 * them at add time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping
{
    public class MeshAreaConstructor
    {
        public bool combineMeshes = true;
        /// <summary>
        /// Chooses whether UVs scale by the larger or the smaller axis of the shape bounds.
        /// </summary>
        public bool uvCoordsByMaxBounds = false;
        /// <summary>
        /// When set, normals and UVs are left as the triangulation produced them.
        /// </summary>
        public bool ignoreVisualPostProc = false;

        /// <summary>
        /// Direct and PositiveOnly align vertices to the heightmap, and WaterSurface flattens them
        /// to the shape's first boundary height. Other values leave them unchanged.
        /// </summary>
        public eAlignMode alignVerticesToHeightmap = eAlignMode.Direct;

        /// <summary>
        /// Single Mesh for each shape
        /// </summary>
        protected List<MShape> shapes;

        /// <summary>
        /// Whether extra points are added to tesselate the shape
        /// </summary>
        protected bool addExtraPoints;
        protected float extraPtsXStep;
        protected float extraPtrsZStep;

        /// <summary>
        /// Geo points to add on top of other that are already generated (AddPoints on TriangleNET Geometry)
        /// </summary>
        protected List<Vector3> customGeoPoints;

        /// <summary>
        /// Both stay zero until SetBlendIterations is called, which keeps blending off.
        /// </summary>
        protected int blendIterations;
        protected float blendStep;

        public MeshAreaConstructor()
        {
            shapes = new List<MShape>();
            customGeoPoints = new List<Vector3>();
        }

        public void AddCustomGeoPoints(List<Vector3> geoPoints)
        {
            this.customGeoPoints.AddRange(geoPoints);
        }

        public void SetExtraTesselation(float step)
        {
            SetExtraTesselation(step, step);
        }

        public void SetExtraTesselation(float xStep, float zStep)
        {
            // Turns on boundary subdivision and an interior point grid for every later Generate.
            addExtraPoints = true;
            extraPtsXStep = xStep;
            extraPtrsZStep = zStep;
        }

        public void SetBlendIterations(float blendStep, int iterations = 1)
        {
            this.blendIterations = iterations;
            this.blendStep = blendStep;
        }

        public virtual List<Mesh> Generate()
        {
            List<Mesh> meshes = MakeMeshes();

            if (meshes == null || meshes.Count == 0)
                return meshes;

            meshes = PostprocessMeshes(meshes);
            return meshes;
        }

        #region Path Generation
        public void AddPath(List<Vector3> path)
        {
            shapes.Add(new MShape(path));
        }
        public void AddPath(MPath mpath)
        {
            shapes.Add(new MShape(mpath));
        }
        public void AddShape(MShape shape)
        {
            // With blending on, the shape is first grown outward by blendStep, so the first inner
            // blend ring falls back on the original outline. Otherwise a copy of the shape is
            // stored.
            MShape mShape = blendStep > 0 && blendIterations > 0 ? PreprocessShapeForPositiveBlendStep(shape, blendStep) : new MShape(shape.boundaryPath, shape.holes);
            shapes.Add(mShape);
        }
        public void AddShapes(List<MShape> shapes)
        {
            shapes.ForEach(s => AddShape(s));
        }
        #endregion

        #region ForclippingTry
        protected MShape PreprocessShapeForPositiveBlendStep(MShape shape, float blendStep)
        {
            //Positive Offset
            MPath positivized = ClipperLibHelpers.Offset(shape.boundaryPath, blendStep, ShapeOffset.eAddType.Poly)[0].boundaryPath;

            //Negative Offet
            var negatives_processed = shape.holes.Select(h => ClipperLibHelpers.Offset(h, -blendStep, ShapeOffset.eAddType.Poly));
            // Holes that shrink away entirely return no result and are dropped.
            negatives_processed = negatives_processed.Where(s => s != null && s.Count != 0);
            List<MPath> holes = negatives_processed.Select(h => h[0].boundaryPath).ToList();

            return new MShape(positivized, holes);
        }
        #endregion

        #region Process        
        /// <summary>
        /// Triangulate given paths into a list of meshes. Mesh per Path is generated
        /// </summary>
        protected virtual List<Mesh> MakeMeshes()
        {
            //Draw a mesh for each shape
            List<Mesh> meshes = new List<Mesh>() { };
            foreach (var mShape in shapes)
            {
                // Fewer than three boundary points cannot form a triangle, so such shapes yield no
                // mesh.
                if (mShape.boundary.Count < 3)
                    continue;

                meshes.AddRange(TriangulatePath(mShape));
            }

            return meshes;
        }

        protected virtual List<Mesh> TriangulatePath(MShape mShape)
        {
            TriangleNETGeometry geo = new TriangleNETGeometry();

            if (addExtraPoints && blendIterations != 0)
                Debug.LogError("Extra tess points and Blend iterations in MAC may not work together");

            // Holes are added with the hole flag set; the boundary is not.
            geo.AddMPath(addExtraPoints ? MakeTesselatedPath(mShape.boundaryPath) : mShape.boundaryPath, false, 0);
            mShape.holes.ForEach(h => geo.AddMPath(addExtraPoints ? MakeTesselatedPath(h) : h, true, 0));

            if (addExtraPoints)
            {
                // Interior grid points are spaced by the x and z steps.
                var regularPoints = mShape.GenerateRegularPoints(extraPtsXStep, extraPtrsZStep);
                geo.AddPoints(regularPoints);
            }

            if (!customGeoPoints.IsNullOrEmpty())
                geo.AddPoints(customGeoPoints);

            if (blendIterations > 0)
            {
                // The inner rings become triangulation edges. For example, blendStep 2 with 3
                // iterations adds rings at -2, -4 and -6 from the shape.
                var mPaths = GenerateBlendLayers(mShape, blendIterations, blendStep.ToNegative());
                geo.AddMPaths(mPaths, false, 0);
            }

            geo.Generate();
            var meshes = geo.GetMeshData().ReconstructUnityMesh(true);

            // Each triangulated piece gets the same per-shape post-processing, which subclasses
            // extend.
            for (int i = 0; i < meshes.Count; ++i)
                meshes[i] = PostProcessPerPathMesh(meshes[i], mShape);

            return meshes;
        }

        /// <summary>
        /// To receive greater precision level in case of curved shapes, we break the path down into smaller segments
        /// </summary>
        protected virtual MPath MakeTesselatedPath(MPath mPath)
        {
            return mPath.BreakUpSegments(Mathf.Min(extraPtsXStep, extraPtrsZStep)); //break up by the smaller of both steps
        }

        protected virtual Mesh PostProcessPerPathMesh(Mesh mesh, MShape mShape)
        {
            Vector3[] vertices = mesh.vertices;
            int[] triangles = mesh.triangles;
            Vector3[] normals = mesh.normals;

            //Align mesh to heightmap 
            if (alignVerticesToHeightmap == eAlignMode.Direct)
                MeshUtilities.AlignMeshVerticesToHeightMap(vertices, false, 0, null, false);
            else if (alignVerticesToHeightmap == eAlignMode.PositiveOnly)
                MeshUtilities.AlignMeshVerticesToHeightMap(vertices, false, 0, null, true);
            else if (alignVerticesToHeightmap == eAlignMode.WaterSurface)
            {
                // All vertices take the height of the first boundary point, giving a flat surface.
                for (int i = 0; i < vertices.Length; ++i)
                    vertices[i] = vertices[i].CopySetY(mShape.boundary[0].y);
            }

            //Visuals post processing
            if (!ignoreVisualPostProc)
            {
                //NormalsRecalculation after meshAlignment to ground
                MeshSmoother.RecalculateNormals(vertices, normals, triangles, 120);
                mesh.normals = normals;

                //Set UVs based on bounds
                mesh.uv = vertices.UVCoordinatesByBounds(mShape.bounds, uvCoordsByMaxBounds ? MeshUtilities.eAxisSizeMethod.ByMax : MeshUtilities.eAxisSizeMethod.ByMin);
            }

            // The aligned positions are written back only here, after normals and UVs were
            // computed from the local array.
            mesh.vertices = vertices;

            if (blendIterations > 0)
            {
                // The blending distance is the full ring depth: 3 iterations of step 2 give -6.
                MeshUtilities.AddBlendingToMesh(mesh, vertices, mesh.colors, mShape, blendIterations * blendStep.ToNegative());
            }

            // Bounds are recalculated because the vertices moved.
            mesh.RecalculateBounds();
            mesh.RecalculateTangents();
            mesh.Optimize();

            return mesh;
        }

        protected virtual List<Mesh> PostprocessMeshes(List<Mesh> meshes)
        {
            if (combineMeshes && meshes.Count > 0)
            {
                // All meshes are merged into one, and the list is reused to return it.
                var mesh = meshes.CombineMeshes();
                meshes.Clear();
                mesh.Optimize();
                meshes.Add(mesh);
            }

            return meshes;
        }

        protected List<MPath> GenerateBlendLayers(MShape shape, int blendIterations, float blendStep)
        {
            // The sign is checked because TriangulatePath passes the negated step to shrink the
            // shape inward.
            if (blendStep > 0)
                throw new UnityException(string.Format("MACException: BlendStep in layering must be negative. BlendStep: {0}", blendStep));

            List<MPath> result = new List<MPath>();

            //Offsets the shape progressively
            if (blendStep == 0)
                return result;

            for (int i = 0; i < blendIterations; ++i)
            {
                ShapeOffset offset = new ShapeOffset(blendStep * (i + 1));
                offset.AddShape(shape);
                offset.Execute();
                // Stops once an offset shrinks the shape away entirely, since deeper offsets would
                // also be empty.
                if (offset.results_ClosedPaths.Count == 0)
                    break;

                result.AddRange(offset.results_ClosedPaths);
            }

            return result;
        }
        #endregion
    }
}
