/*
 * Extends TriangleNETGeometry so parts of the input can be tagged with region ids and the
 * triangulated mesh split back into one MeshData per region. Each region is marked by a region
 * pointer placed inside its contour. The ids used are remembered so that, after Generate,
 * GetMeshDataPerRegion can parse each region out of tnMesh.
 */
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Geometry;
using UnityEngine;

namespace meldefen
{
    public class TriangleNETRegionalGeometry : TriangleNETGeometry
    {
        /// <summary>
        /// Holds each region id once, in the order first used, and drives GetMeshDataPerRegion.
        /// </summary>
        List<int> usedRegionIndices = new List<int>();

        public TriangleNETRegionalGeometry() : base()
        {

        }

        /// <summary>
        /// Each path is classified as hole or outline by ClipperLibHelpers.IsHole and added with
        /// the same region id.
        /// </summary>
        public void AddRegionShape(List<List<Vector3>> shapes, int regionID, int marker = 0)
        {
            shapes.ForEach(x => AddRegionPath(x, ClipperLibHelpers.IsHole(x), regionID, marker));
        }

        public virtual void AddAutoShapeWithRegionPointer(MShape mShape, int regionID, int marker = 0)
        {
            // Holes are added with marker 0 whatever marker is given, and the region pointer goes
            // at the shape's insidePoint instead of a computed point.
            AddAutoShape(mShape, marker);
            AddRegionPointer(mShape.insidePoint, regionID);
        }

        public void AddRegionPath(List<Vector3> path, bool isHole, int regionID, int marker = 0)
        {
            var contour = AddPath(path, isHole, marker);

            // Holes get no region pointer, and contours under three points are skipped because
            // they enclose no area to hold one.
            if (isHole) return;
            if (contour.Points.Count < 3)
            {
                return;
            }
            var tringl_centroid = contour.FindInteriorPoint();
            AddRegionPointer(tringl_centroid, regionID);
        }

        protected virtual void AddAutoShape(MShape mShape, int marker = 0)
        {
            AddPath(mShape.boundary, false, marker);
            mShape.holes.ForEach(h => AddMPath(h, true));
        }

        protected void AddRegionPointer(Vector3 point, int regionID)
        {
            // The Vector3 is read on XZ, matching vectorToVertex.
            geometry.Regions.Add(new RegionPointer(point.x, point.z, regionID));
            if (!usedRegionIndices.Contains(regionID)) usedRegionIndices.Add(regionID);
        }

        protected void AddRegionPointer(Point point, int regionID)
        {
            geometry.Regions.Add(new RegionPointer(point.X, point.Y, regionID));
            if (!usedRegionIndices.Contains(regionID)) usedRegionIndices.Add(regionID);
        }

        /// <summary>
        /// Must run after Generate. The two output lists run in parallel, and regions that yield no
        /// vertices are left out of both, so each index in meshData matches the same index in
        /// regionIndices.
        /// </summary>
        public void GetMeshDataPerRegion(out List<meldefen.Meshing.MeshData> meshData, out List<int> regionIndices)
        {            
            meshData = new List<meldefen.Meshing.MeshData>();
            regionIndices = new List<int>();
            foreach (var regionIndex in usedRegionIndices)
            {
                var curRegionMeshData = new meldefen.Meshing.MeshData();
                curRegionMeshData.ParseRegionOfTriangleNETMesh(tnMesh, regionIndex);
                if (curRegionMeshData.vertexCount > 0)
                { 
                    meshData.Add(curRegionMeshData);
                    regionIndices.Add(regionIndex);
                }
            }
        }
    }
}
