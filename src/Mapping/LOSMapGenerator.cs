/*
 * Fills the line-of-sight byte map in two passes over native copies of the grid. First, block
 * paths are gathered from preplaced prefab areas and from forest, shrub, hedge, orchard and urban
 * areas. Each block's job stamps its cell type onto the points it covers, in gathering order, so
 * later blocks win. Then a height job ORs each point's height bits into the bytes, and the filled
 * bytes are copied back to the managed array.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Meshing;
using meldefen.Mapping.PropAreaConstruction;
using Unity.Collections;
using UnityEngine;
using Unity.Jobs;

namespace meldefen.Mapping
{
    public static class LOSMapGenerator
    {
        /// <summary>
        /// Fill the LOS map with cell types and heights taken from the map areas
        /// </summary>
        public static void ApplyLOSBlocks(ref byte[] map, float simplification = 10)
        {
            // One world point per cell, placed at the cell's grid position and aligned to the
            // terrain so its y can feed the height pass.
            NativeArray<Vector3> mapPoints = new NativeArray<Vector3>(map.Length, Allocator.Persistent, NativeArrayOptions.ClearMemory);
            for (int i = 0; i < map.Length; ++i)
            {
                var position = LOSMap.active.GetPos(i);
                mapPoints[i] = MapHeightQueries.GetAlignedPosition(position, true);
            }

            NativeArray<byte> natMap = new NativeArray<byte>(map, Allocator.Persistent);
            // The finally block copies the results back and frees both native arrays even if a job
            // throws.
            try
            {
                ApplyCellTypes(mapPoints, natMap, simplification);
                // Heights run after types because each type job overwrites the whole byte, while
                // the height job only ORs bits in.
                ApplyHeights(mapPoints, natMap);
            }
            finally
            {
                // ToArray makes a new array, which is why map is passed by ref.
                map = natMap.ToArray();
                natMap.Dispose();
                mapPoints.Dispose();
            }
        }

        private static void ApplyCellTypes(NativeArray<Vector3> mapPoints, NativeArray<byte> natMap, float simplification = 10)
        {
            //Execute by order
            List<LOSBlockData> allBlockDatas = new List<LOSBlockData>();

            //Cache all block datas from preplaced areas and markups
            GetBlockDatas(ref allBlockDatas, simplification);

            //Execute jobs one by one
            foreach (var blockData in allBlockDatas)
            {
                try
                {
                    ApplyLOSBlockJob dataApplier = new ApplyLOSBlockJob(blockData, mapPoints, natMap);
                    // Each job runs in batches of 4 and is completed at once, so blocks apply
                    // strictly one after another and each block's path can be disposed right after
                    // its job.
                    var jobHandle = dataApplier.ScheduleParallel(natMap.Length, 4, default);
                    jobHandle.Complete();
                }
                finally
                {
                    blockData.Dispose();
                }
            }
        }

        private static void ApplyHeights(NativeArray<Vector3> mapPoints, NativeArray<byte> natMap)
        {
            ApplyLOSHeightJob heightApplyer = new ApplyLOSHeightJob(mapPoints, natMap);
            var jobHandle = heightApplyer.ScheduleParallel(natMap.Length, 4, default);

            jobHandle.Complete();
        }

        private static void GetBlockDatas(ref List<LOSBlockData> allBlockDatas, float simplification)
        {
            var aggregator = AreaDataAggregator.active;

            //Preplaced
            foreach (var area in aggregator.mapBlockAreas)
            {
                foreach (var block in area.GetBlocks())
                {
                    var preplacedAreas = block.blockParams.blockPrefab.GetComponentsInChildren<PreplacedLOSArea>();
                    foreach (var preplaced in preplacedAreas)
                    {
                        //Local to global
                        Matrix4x4 prsMat = block.transform.localToWorldMatrix.CopySetS(block.transform.localToWorldMatrix._S() * 1.5f);
                        MPath transformedPath = preplaced.bounds.asMPathXZ().GetTransformedPath(prsMat);

                        var actualPath = MapHeightQueries.GetAlignedPath(transformedPath, 0f);
                        // Preplaced areas are stamped with type 4, the same type as urban areas.
                        allBlockDatas.Add(new LOSBlockData(actualPath.points, false, 4));
                    }
                }
            }

            //Main Geo
            foreach (var area in aggregator.treeAreas)
            {
                // Tree, shrub and hedge areas are skipped unless their parameters enable LOS
                // blocks. Orchard and urban areas are included regardless.
                if (area.parameters.generateLOSBlocks)
                    ParseArea(area, simplification, 1, AreaDataAggregator.active.ProcessForest, allBlockDatas);
            }

            foreach (var area in aggregator.shrubAreas)
            {
                if (area.parameters.generateLOSBlocks)
                    ParseArea(area, simplification, 2, AreaDataAggregator.active.ProcessSecondaryTrees, allBlockDatas);
            }

            foreach (var area in aggregator.hedgeAreas)
            {
                if (area.parameters.generateLOSBlocks)
                    ParseArea(area, simplification, 3, AreaDataAggregator.active.ProcessSecondaryTrees, allBlockDatas);
            }

            // Orchards share type 2 with shrubs.
            foreach (var area in aggregator.orchardAreas)
            {
                ParseArea(area, simplification, 2, AreaDataAggregator.active.ProcessSecondaryTrees, allBlockDatas);
            }

            foreach (var area in aggregator.urbanAreas)
            {
                // Urban areas come last, so their type overrides any earlier type on shared cells.
                ParseArea(area, simplification, 4, AreaDataAggregator.active.ProcessUrban, allBlockDatas);
            }
        }

        /// <summary>
        /// cellType becomes the cell type of every block produced from this area.
        /// </summary>
        private static void ParseArea(AreaBase area, float simplification, int cellType, MapPathProcessFunc procFunc, List<LOSBlockData> blockDatas)
        {
            var mshapes = area.GetMShapes(procFunc, new MapPathRequestSettings(10f, true, true, true));
            List<List<Vector3>> boundaryPaths = new List<List<Vector3>>();

            foreach (var mshape in mshapes)
            {
                // A point-in-path test on the boundary alone cannot exclude holes, so shapes with
                // holes are first cut into pieces.
                if (mshape.hasHoles)
                {
                    List<MShape> breakDownMShapes = BreakdownShape(mshape);
                    boundaryPaths.AddRange(breakDownMShapes.Select(s => s.boundary));
                }
                else
                {
                    boundaryPaths.Add(mshape.boundary);
                }
            }

            foreach (var boundaryPath in boundaryPaths)
            {
                // Simplified with tolerance simplification, 10 by default, which shortens the path
                // each map point is tested against.
                var processedPath = ProcessPath(boundaryPath, simplification);
                // Blocks from areas are polygon blocks, tested by point-in-path rather than by
                // distance to a line.
                blockDatas.Add(new LOSBlockData(processedPath, false, cellType));
            }
        }

        private static List<Vector3> ProcessPath(List<Vector3> path, float simplification)
        {
            return PolylineSimplify.SimplifyPoints(path, simplification, true);
        }

        /// <summary>
        /// Clips holes using ClipperLib
        /// </summary>
        private static List<MShape> BreakdownShape(MShape mshape)
        {
            Bounds bounds = mshape.bounds;

            List<MPath> holes = new List<MPath>();
            foreach (var hole in mshape.holes)
            {
                var holeCenter = hole.bounds.center;
                // Builds a slit 0.2 wide along z through the hole's center. It reaches the shape's
                // full z size in both directions, so it crosses the outer boundary.
                var hUp = holeCenter + Vector3.forward * bounds.size.z + Vector3.right * 0.1f;
                var hDown = holeCenter + Vector3.back * bounds.size.z + Vector3.right * 0.1f;
                var hLeft = holeCenter + Vector3.forward * bounds.size.z + Vector3.left * 0.1f;
                var hRight = holeCenter + Vector3.back * bounds.size.z + Vector3.left * 0.1f;

                // Corner order runs (-0.1, -z), (0.1, -z), (0.1, z), (-0.1, z) around the hole
                // center.
                MPath newFlatHole = new MPath(new List<Vector3>() { hRight, hDown, hUp, hLeft }, true);
                holes.Add(newFlatHole);
            }

            ShapeClip clipper = new ShapeClip();
            clipper.AddShape(mshape, ClipperShapeBase.PathType.Subject);
            clipper.AddPaths(holes, ClipperShapeBase.PathType.Clip);

            // Subtracting the slits from the shape opens the holes to the outside, so the pieces
            // can be tested by their boundaries alone.
            clipper.Execute(ShapeClip.CutType.Diff);
            return clipper.result_mShapes;
        }
    }
}
