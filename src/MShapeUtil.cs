/*
 * Builds and converts polygon shapes: it samples interior points, subdivides outlines, sums areas,
 * and turns a Clipper PolyTree into shapes and open paths. Shapes with holes are sampled by adding
 * their outlines and holes to a Triangle.NET geometry, generating it, and picking points on the
 * first reconstructed Unity mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using ClipperLib;
using UnityEngine;
namespace meldefen
{
    public static class MShapeUtil
    {
        public static List<Vector3> GetInsidePoints(MShape mShape, int count)
        {
            // Without holes, points come straight from the boundary polygon. With holes, sampling
            // goes through the triangulation overload below.
            List<Vector3> insidePoints = mShape.hasHoles
                ? MShapeUtil.GetInsidePoints(mShape.AsList(), count)
                : Queries.GetPointsInPath(mShape.boundary, count);

            // Either route may return fewer points than asked for, and that is treated as failure
            // rather than returned as a short list.
            if (insidePoints.Count < count)
                throw new UnityException("Failed to get enough inside points");
            
            return insidePoints;
        }
        
        public static List<Vector3> GetInsidePoints(List<MShape> mShapes, int count)
        {
            // All shapes go into one geometry, and only the first mesh returned by
            // ReconstructUnityMesh is sampled.
            var geo = new TriangleNETGeometry();
            mShapes.ForEach(a => AddAutoShapeToTriGeo(geo, a));
            geo.Generate();
            List<Vector3> insidePoints = Queries.GetPointsInMesh(
                geo.GetMeshData().ReconstructUnityMesh(true)[0], count);
            return insidePoints;
        }
        
        public static MShape TesselateBoundaries(MShape mShape, float step)
        {
            MPath boundary = PathUtils.BreakUpSegments(mShape.boundaryPath,step);
            List<MPath> holes = mShape.holes.Select(h => PathUtils.BreakUpSegments(h, step)).ToList();
            return new MShape(boundary, holes);
        }
        
        private static void AddAutoShapeToTriGeo(TriangleNETGeometry geo, MShape mShape)
        {
            geo.AddPath(mShape.boundary, false);
            mShape.holes.ForEach(h => geo.AddMPath(h, true));
        }

        public static float GetSurfaceArea(List<MShape> subjects)
        {
            return subjects.Sum(s => s.GetSurfaceArea());
        }
        
        public static void ParsePolyTree(PolyTree polyTree, out MPack mPack)
        {
            List<MShape> mShapes = new List<MShape>();
            List<MPath> openPaths = new List<MPath>();
            // GetFirst/GetNext walks every node of the tree, nested ones included, so islands
            // inside holes are reached as outer nodes of their own.
            for(PolyNode node = polyTree.GetFirst (); node != null; node = node.GetNext()) 
            {
                if (node.IsOpen)
                {
                    openPaths.Add(ClipperLibConversion.CPathToUPath(node.Contour, false));
                
                }
                else
                {
                    // Hole nodes are skipped here because PolyNodeToAutoShape collects each outer
                    // node's direct children as its holes.
                    if (!node.IsHole)
                    {
                        if (PolyNodeToAutoShape(out MShape mShape, node))
                            mShapes.Add(mShape);
                    }
                }
            }
            // Open contours that failed to convert come back as null and are dropped.
            openPaths.RemoveAll(p => p == null);
            mPack = new MPack(mShapes, openPaths);
        }
        
        /// <summary>
        /// Returns false only when the outer contour fails to convert. Holes that fail are skipped
        /// and the shape is still built. MShape's constructor can still throw on an open or invalid
        /// boundary.
        /// </summary>
        private static bool PolyNodeToAutoShape(out MShape mShape, PolyNode polyNode)
        {
            mShape = null;
            MPath boundary = ClipperLibConversion.CPathToUPath(polyNode.Contour);
            if (boundary == null)
                return false;
            
            List<MPath> holes = new List<MPath>();
            for (int c = 0; c < polyNode.ChildCount; c++)
            {
                MPath hole = ClipperLibConversion.CPathToUPath(polyNode.Childs[c].Contour);
                if (hole != null)
                    holes.Add(hole);
            }
            
            mShape = new MShape(boundary, holes);

            return true;
        }
    }
}
