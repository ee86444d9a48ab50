/*
 * Paints terrain mobility and cover into a flat byte map that holds one byte per cell.
 * GetMobilityDatas walks each kind of area in the area aggregator, turns its shapes into
 * simplified hole-free XZ polygons and wraps each polygon in a MobilityData backed by a native
 * array. ApplyTerrain then runs one parallel job per polygon over the position of every cell from
 * MobilityMap, and each job overwrites the cells inside its polygon with an encoded byte. Each job
 * completes before the next one starts, so polygons collected later, with roads last, win on
 * overlapping cells.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using Unity.Jobs;
using UnityEngine;

namespace meldefen.Mapping
{
    public static class MobilityMapGenerator
    {
        /// <summary>
        /// map is replaced by a new array, so the caller's reference changes. Cells that no polygon
        /// covers keep their input values, because results starts as a copy of map. The length of
        /// map is the cell count that is passed to MobilityMap.GetPos.
        /// </summary>
        public static void ApplyTerrain(ref byte[] map, float simplification = 10)
        {
            var mobDatas = new List<MobilityData>();
            GetMobilityDatas(ref mobDatas, simplification);

            // Cell positions are computed once and shared read-only by every job.
            var points = new Unity.Collections.NativeArray<Vector3>(map.Length, Unity.Collections.Allocator.TempJob);
            for (var i = 0; i < map.Length; i++)
            {
                points[i] = MobilityMap.active.GetPos(i);
            }

            var results = new Unity.Collections.NativeArray<byte>(map, Unity.Collections.Allocator.TempJob);
            try
            {
                foreach (var mobData in mobDatas)
                {
                    try
                    {
                        var job = new ApplyMobilityJob(mobData, points, results);
                        // Completing each job before scheduling the next applies the polygons
                        // strictly in collection order; the overwrite priority between area kinds
                        // depends on this. Each worker takes cells in batches of 4.
                        var jobhandle = job.ScheduleParallel(results.Length, 4, default);
                        jobhandle.Complete();
                    }
                    finally
                    {
                        // Each MobilityData owns its own TempJob array, so it is released here
                        // once its job is done or has failed.
                        mobData.Dispose();
                    }
                }
            }
            finally
            {
                points.Dispose();
                // The results must be copied out before Dispose, because the native array can't be
                // read afterwards.
                map = results.ToArray();
                results.Dispose();
            }
        }


        /// <summary>
        /// Adds one MobilityData per polygon, one area kind at a time. The order of these loops
        /// becomes the overwrite order in ApplyTerrain.
        /// </summary>
        private static void GetMobilityDatas(ref List<MobilityData> mobDatas, float simplification)
        {
            var aagg = AreaDataAggregator.active;

            foreach (var area in aagg.treeAreas)
            {
                // Tree areas count only when they are set to generate line-of-sight blocks. They
                // always get Forest cover with the area's own mobility.
                if (!area.parameters.generateLOSBlocks) continue;
                ParseArea(area, simplification, area.parameters.mobility, eCover.Forest,
                    AreaDataAggregator.active.ProcessForest, mobDatas);
            }

            foreach (var area in aagg.shrubAreas)
            {
                if (!area.parameters.generateLOSBlocks) continue;
                ParseArea(area, simplification, area.parameters.mobility, eCover.Forest,
                    AreaDataAggregator.active.ProcessSecondaryTrees, mobDatas);
            }

            foreach (var area in aagg.hedgeAreas)
            {
                // Hedges that would write Normal mobility with no cover add no polygon.
                if (area.parameters.mobility == eMobility.Normal && area.parameters.cover == eCover.None) continue;
                if (!area.parameters.generateLOSBlocks) continue;
                ParseArea(area, simplification, area.parameters.mobility, area.parameters.cover,
                    AreaDataAggregator.active.ProcessSecondaryTrees, mobDatas);
            }

            foreach (var area in aagg.orchardAreas)
            {
                // Orchards have no filter and always write Normal mobility with Forest cover.
                ParseArea(area, simplification, eMobility.Normal, eCover.Forest,
                    AreaDataAggregator.active.ProcessSecondaryTrees, mobDatas);
            }

            foreach (var area in aagg.urbanAreas)
            {
                ParseArea(area, simplification, eMobility.Difficult, eCover.Urban,
                    AreaDataAggregator.active.ProcessUrban, mobDatas);
            }

            // Map block areas bypass ParseArea. Each PreplacedLOSArea in a block's prefab adds its
            // bounds rectangle, moved into world space by the block's transform, as an
            // unsimplified polygon with Difficult mobility and Urban cover.
            foreach (var area in aagg.mapBlockAreas)
            {
                var blocks = area.GetBlocks();
                foreach (var block in blocks)
                {
                    var areaPrefabs = block.blockParams.blockPrefab
                        .GetComponentsInChildren<PreplacedLOSArea>();
                    foreach (var areaPrefab in areaPrefabs)
                    {
                        var path = areaPrefab.bounds.asMPathXZ().GetTransformedPath(block.transform.localToWorldMatrix);
                        path = path.GetAlignedPath(0f);
                        mobDatas.Add(new MobilityData(path.points, false, eMobility.Difficult, eCover.Urban));
                    }
                }
            }

            foreach (var area in aagg.waterAreas)
            {
                // Only water marked as land-passable is written, with Difficult mobility and
                // Negative cover.
                if (!area.parameters.isLandPassable) continue;
                ParseArea(area, simplification, eMobility.Difficult, eCover.Negative,
                    AreaDataAggregator.active.ProcessWater, mobDatas);
            }

            foreach (var area in aagg.roadAreas)
            {
                // Roads are collected last, so their RoadOverride mobility replaces whatever
                // earlier areas wrote to the same cells.
                ParseArea(area, simplification, eMobility.RoadOverride, eCover.None,
                    AreaDataAggregator.active.ProcessRoads, mobDatas);
            }
        }


        /// <summary>
        /// Gets the area's shapes through procFunc and splits every shape with holes into hole-free
        /// pieces, because the jobs test only a single outer boundary. It then simplifies each
        /// boundary with the given tolerance and appends one non-linear MobilityData per boundary
        /// to blockDatas.
        /// </summary>
        private static void ParseArea(AreaBase area, float simplification, eMobility mobility, eCover cover,
            MapPathProcessFunc procFunc, List<MobilityData> blockDatas)
        {
            // Requests an open path offset of 10, allows open and closed paths, and uses the play
            // bounds.
            var mShapes = area.GetMShapes(procFunc, new MapPathRequestSettings(10f, true, true, true));
            var boundsList = new List<List<Vector3>>();
            foreach (var shape in mShapes)
            {
                if (shape.hasHoles)
                {
                    var pieces = BreakdownShape(shape);
                    boundsList.AddRange(pieces.Select(s => s.boundary));
                }
                else
                {
                    boundsList.Add(shape.boundary);
                }
            }

            foreach (var path in boundsList)
            {
                var pth = ProcessPath(path, simplification);
                blockDatas.Add(new MobilityData(pth, false, mobility, cover));
            }
        }

        private static List<Vector3> ProcessPath(List<Vector3> path, float simplification)
        {
            return PolylineSimplify.SimplifyPoints(path, simplification);
        }

        /// <summary>
        /// Opens every hole by subtracting a narrow strip, 0.2 wide on X, that runs through the
        /// centre of the hole and extends one full shape Z-size each way from that centre. The
        /// strip therefore spans the whole Z extent of the shape, and the pieces left over have no
        /// holes. Example: a shape 100 deep with a hole centred at (30, 0, 50) is cut from z = -50
        /// to 150 between x = 29.9 and 30.1.
        /// </summary>
        private static List<MShape> BreakdownShape(MShape mshape)
        {
            var shapeBounds = mshape.bounds;

            var holeBounds = new List<MPath>();
            foreach (var hole in mshape.holes)
            {
                var center = hole.bounds.center;
                var p1 = center + Vector3.forward * shapeBounds.size.z + Vector3.right * .1f;
                var p2 = center + Vector3.back * shapeBounds.size.z + Vector3.right * .1f;
                var p3 = center + Vector3.forward * shapeBounds.size.z + Vector3.left * .1f;
                var p4 = center + Vector3.back * shapeBounds.size.z + Vector3.left * .1f;
                // The order p4, p2, p1, p3 goes back-left, back-right, front-right, front-left,
                // which traces the rectangle's perimeter instead of crossing itself.
                var holeBound = new MPath(new List<Vector3> {p4, p2, p1, p3});

                holeBounds.Add(holeBound);
            }

            var clip = new ShapeClip();
            clip.AddShape(mshape, ClipperShapeBase.PathType.Subject);
            clip.AddPaths(holeBounds, ClipperShapeBase.PathType.Clip);
            // Diff subtracts every strip from the shape, and the resulting pieces are read back
            // from result_mShapes.
            clip.Execute(ShapeClip.CutType.Diff);

            return clip.result_mShapes;
        }
    }

    /// <summary>
    /// Native copy of one polygon together with the mobility and cover it writes. The path array
    /// uses TempJob allocation, so Dispose must be called once the job that reads it has finished.
    /// </summary>
    public struct MobilityData
    {
        public eMobility mobility;
        public eCover cover;

        public Unity.Collections.NativeArray<Vector3> path;
        public bool isLinear;

        public MobilityData(List<Vector3> points, bool isLinear, eMobility mobility, eCover cover)
        {
            path = new Unity.Collections.NativeArray<Vector3>(points.Count, Unity.Collections.Allocator.TempJob);
            for (var i = 0; i < points.Count; i++)
            {
                path[i] = points[i];
            }

            this.isLinear = isLinear;
            this.mobility = mobility;
            this.cover = cover;
        }

        public void Dispose()
        {
            path.Dispose();
        }
    }

    /// <summary>
    /// Burst-compiled per-cell job. It tests the position of cell index against one path and, on a
    /// hit, writes the precomputed byte. A miss leaves the cell as it was.
    /// </summary>
    [Unity.Burst.BurstCompile()]
    public struct ApplyMobilityJob : Unity.Jobs.IJobFor
    {
        [Unity.Collections.ReadOnly] private Unity.Collections.NativeArray<Vector3> path;
        [Unity.Collections.ReadOnly] private Unity.Collections.NativeArray<Vector3> points;

        [Unity.Collections.WriteOnly]
        public Unity.Collections.NativeArray<byte> results;

        private int pathLength;
        private bool isLinear;
        private byte byteCell;

        public ApplyMobilityJob(MobilityData natData,
            Unity.Collections.NativeArray<Vector3> points,
            Unity.Collections.NativeArray<byte> results)
        {
            this.path = natData.path;
            this.pathLength = natData.path.Length;
            this.isLinear = natData.isLinear;
            // The mobility/cover byte is encoded once on the main thread, so Execute only has to
            // copy it.
            this.byteCell = MobilityMap.active.ToByte(natData.mobility, natData.cover);
            this.points = points;
            this.results = results;
        }

        public void Execute(int index)
        {
            var pos = points[index];

            // Linear paths match cells within 20 of the polyline, and closed paths use a
            // point-in-polygon test on X and Z. Every MobilityData built in GetMobilityDatas has
            // isLinear set to false.
            bool inThing = isLinear
                ? MapJobUtils.IsPointCloseToPath(pos, 20, path, pathLength)
                : MapJobUtils.IsPointInPathXZ(pos, path, pathLength);
            if (inThing)
            {
                results[index] = byteCell;
            }
        }
    }
}
