/*
 * Builds road geometry for road areas and holds shared helpers for road-related code. A road area
 * parses its road network in PreGen, keeps the result in roadDatas and generates road meshes from
 * it. Generate then reads the same roadDatas to place delineators, so PreGen has to run first.
 * RoadAreaUtils turns paths into main, background, drape and marking meshes. It also adds points
 * where paths cross hill slope shapes, trims section paths for markings, picks which other road
 * areas a road type considers, and places barriers and delineators on paths offset to both sides.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Mapping.PropAreaConstruction;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping
{
    public class RoadArea : AreaBase
    {
        public RoadAreaParameters parameters;

        List<RoadData> roadDatas; //hacky, sets during pre gen and read during gen! yeeehaw

        public override string prefix
        {
            get { return "Road_"; }
        }

        public virtual float totalWidth
        {
            get { return parameters.roadParameters.totalWidth; }
        }

        public override float GetOpenPathWidth()
        {
            return totalWidth;
        }

        /// <summary>
        /// Each open path's control points become an MPath, which MakeStreamlinedPath reshapes
        /// using the road's maxAngleDiff and segLength.
        /// </summary>
        public List<MPath> GetStreamlinedPaths()
        {
            var roadParams = parameters.roadParameters;
            return GetMapPaths<MapOpenPath>().Select(op => new MPath(op.GetControlPoints()))
                               .Select(p => meldefen.Math3d.PathUtils.MakeStreamlinedPath(p, roadParams.maxAngleDiff, roadParams.segLength))
                               .ToList();
        }

        protected override void Reset()
        {
            base.Reset();
            areaColor = Color.cyan;
        }

        public override List<GameObject> PreGen()
        {
            List<GameObject> goOut = new List<GameObject>();

            var roadParams = parameters.roadParameters;
            roadDatas = RoadData.ParseRoadNetwork(this);

            var roadGOs = RoadAreaUtils.GenerateRoads(prefix + roadParams.name, roadParams, roadDatas);
            goOut.AddRange(roadGOs);

            return goOut;
        }

        /// <summary>
        /// Delineators go at totalWidth offset on both sides of every section path of every parsed
        /// road, flattened into one list.
        /// </summary>
        public override List<GameObject> Generate()
        {
            List<GameObject> goOut = new List<GameObject>();

            if (parameters.delinator != null)
            {
                var delinatorsGO = RoadAreaUtils.GenerateDelineators(
                    roadDatas.Select(rd => rd.sectionPaths).ToFlatList(), 
                    parameters.roadParameters.totalWidth,
                    parameters.delinator, 
                    parameters.delineatorStep);
                goOut.Add(delinatorsGO);
            }

            return goOut;
        }
    }

    public static class RoadAreaUtils
    {
        /// <summary>
        /// Hill points are added to the road paths before meshing. Marking paths are built only
        /// when a markings material exists; each is a section path trimmed by markingExclusionDist,
        /// and they get the same hill point treatment.
        /// </summary>
        public static List<GameObject> GenerateRoads(string prefix, RoadParameters roadParam, List<RoadData> roadDatas)
        {

            var roadPaths = roadDatas.Select(d => d.mPath).ToList();
            AddHillIntersectionPoints(roadPaths);

            var exclPaths = (roadParam.markingsMat == null) ? null :
                roadDatas.Select(rd => GetMidIntersectionPaths(rd, roadParam.markingExclusionDist)).ToFlatList();

            if (exclPaths != null)
                AddHillIntersectionPoints(exclPaths);

            return GenerateRoads(prefix, roadParam, roadPaths, exclPaths);
        }

        /// <summary>
        /// Each layer is built only when its material is set. The main surface uses mainWidth. A
        /// background mesh at totalWidth feeds both the background renderer and the drape. Markings
        /// use mainWidth over exclPaths and also need exclPaths to be non-null. Objects are
        /// returned in that order.
        /// </summary>
        public static List<GameObject> GenerateRoads(string prefix, RoadParameters roadParam, List<MPath> roadPaths, List<MPath> exclPaths = null)
        {
            List<GameObject> goOut = new List<GameObject>();

            if (roadParam.material != null)
            {
                var mainMesh = new RoadMeshGenerator(roadParam).GenerateMesh(roadPaths, roadParam.mainWidth);
                var mainGen = new MeshObjectGenerator(prefix, GLOBALS.LAYER_ROADS_BIT_OFFSET, mainMesh, roadParam.material);
                var mainGOs = mainGen.Generate();
                goOut.AddRange(mainGOs);
            }

            if (roadParam.bkgMaterial != null || roadParam.drapeMat != null)
            {
                var bkgMesh = new RoadMeshGenerator(roadParam).GenerateMesh(roadPaths, roadParam.totalWidth);

                if (roadParam.bkgMaterial != null)
                {
                    var bkgGen = new MeshObjectGenerator(prefix + "Bkg", GLOBALS.LAYER_ROADS_BIT_OFFSET, bkgMesh, roadParam.bkgMaterial);
                    var bkgGOs = bkgGen.Generate(type: MeshObjectGenerator.mogType.Renderer);
                    goOut.AddRange(bkgGOs);
                }

                if (roadParam.drapeMat != null)
                    goOut.AddRange(AreaUtils.GenerateDrape(prefix, bkgMesh.AsList(), roadParam.drapeMat));
            }


            if (roadParam.markingsMat != null && exclPaths != null)
            {
                var markMesh = new RoadMeshGenerator(roadParam).GenerateMesh(exclPaths, roadParam.mainWidth);
                var markGen = new MeshObjectGenerator(prefix + "Markings", GLOBALS.LAYER_ROADS_BIT_OFFSET, markMesh, roadParam.markingsMat);
                var markGOs = markGen.Generate(type: MeshObjectGenerator.mogType.Renderer);
                goOut.AddRange(markGOs);
            }
            return goOut;
        }

        /// <summary>
        /// Both segments are shortened by 0.0001 at each end before testing, so contacts exactly at
        /// an endpoint fall outside the tested pieces. idsB holds the segmentsB index for each
        /// point in segInts, in matching order.
        /// </summary>
        public static void GetSegmentIntersections(MSegment segA, List<MSegment> segmentsB, out List<Vector3> segInts, out List<int> idsB)
        {
            segInts = new List<Vector3>();
            idsB = new List<int>();
            for (int m = 0; m < segmentsB.Count; m++)
            {
                var segB = segmentsB[m];

                var sA = new MSegment(Vector3.MoveTowards(segA.start, segA.end, 0.0001f), Vector3.MoveTowards(segA.end, segA.start, 0.0001f));
                var sB = new MSegment(Vector3.MoveTowards(segB.start, segB.end, 0.0001f), Vector3.MoveTowards(segB.end, segB.start, 0.0001f));

                Vector3 isPt;
                var intersects = meldefen.Math3d.Intersections.SegmentSegmentIntersection(sA, sB, out isPt, false);
                if (intersects)
                {
                    segInts.Add(isPt);
                    idsB.Add(m);
                }
            }
        }


        /// <summary>
        /// Skips invalid section paths and any path not longer than exclusion × lengthLimitMult;
        /// with exclusion 5 and the default 2.1, a path needs a length above 10.5. The kept part
        /// lies between two cuts walked exclusion along the path, the second with the walk flag
        /// set.
        /// </summary>
        public static List<MPath> GetMidIntersectionPaths(RoadData roadData, float exclusion, float lengthLimitMult = 2.1f)
        {
            var outPaths = new List<MPath>();
            for (int i = 0; i < roadData.sectionPaths.Count; i++)
            {
                var path = roadData.sectionPaths[i];
                if (!path.isValid)
                    continue;
                if (path.length <= exclusion * lengthLimitMult)
                    continue;

                var walker = new MPathWalker(path);
                var startCut = walker.Walk(exclusion, false);
                var endCut = walker.Walk(exclusion, true);
                var capped = walker.WalkAndTake(startCut, endCut, false);
                outPaths.Add(capped);
            }
            return outPaths;
        }

        /// <summary>
        /// Highways get no other road areas. Otherwise Dirt sees every road area, Secondary all but
        /// Dirt, and Primary all but Dirt and Secondary; any other type throws. ToList makes a new
        /// list, so the removals leave the aggregator's collection untouched.
        /// </summary>
        public static List<RoadArea> GetRelevantRoadAreas(RoadArea area, bool includeThisArea = false)
        {
            if (area is HighwayArea || area.parameters.roadType == RoadAreaParameters.eRoadType.Highway)
            {
                return new List<RoadArea>();
            }
            var ret = AreaDataAggregator.active.roadAreas.ToList();

            if (!includeThisArea)
            {
                ret.Remove(area);
            }

            if (area.parameters.roadType == RoadAreaParameters.eRoadType.Dirt)
            {
                return ret;
            }
            else if (area.parameters.roadType == RoadAreaParameters.eRoadType.Secondary)
            {
                ret.RemoveAll(ra => ra.parameters.roadType == RoadAreaParameters.eRoadType.Dirt);
                return ret;
            }
            else if (area.parameters.roadType == RoadAreaParameters.eRoadType.Primary)
            {
                ret.RemoveAll(ra => ra.parameters.roadType == RoadAreaParameters.eRoadType.Dirt ||
                                    ra.parameters.roadType == RoadAreaParameters.eRoadType.Secondary);
                return ret;
            }
            else
            {
                throw new System.ArgumentException("Unhandled road area type " + area.parameters.roadType);
            }
        }

        /// <summary>
        /// Left walls are rotated by -90 degrees about Y and right walls by +90. ToList runs each
        /// Select at once, so the left walls use the first generator before wallGen is replaced;
        /// deferring it would build both sides with the second generator. Left walls come first in
        /// the output.
        /// </summary>
        public static List<GameObject> GenerateBarriers(List<MPath> mPaths, float offset, WallParameters wallParams)
        {
            meldefen.Math3d.PathUtils.GetTwinPaths(mPaths, offset, out var mPathsL, out var mPathsR);

            var wallGen = new WallGenerator(wallParams);
            wallGen.TRSPostProc = RotateRoadBarrier180;
            var wallLs = mPathsL.Select(p => wallGen.Generate(p)).ToList();

            wallGen = new WallGenerator(wallParams);
            wallGen.TRSPostProc = RotateRoadBarrier;
            var wallRs = mPathsR.Select(p => wallGen.Generate(p)).ToList();

            List<GameObject> wallOut = new List<GameObject>();
            wallOut.AddRange(wallLs);
            wallOut.AddRange(wallRs);
            return wallOut;
        }

        /// <summary>
        /// Both sides share the markers, step range and validator, and only left points pass
        /// through Rotate180. All results are chunked into a single object named Delineators.
        /// </summary>
        public static GameObject GenerateDelineators(List<MPath> mPaths, float offset, IDistributable distributable,
                                               FloatRange stepRange, bool genLeft = true, bool genRight = true)
        {
            meldefen.Math3d.PathUtils.GetTwinPaths(mPaths, offset, out var l, out var r);

            var dptMarkers = distributable.AsList();
            var validator = new PropAreaConstruction.UrbanTreeValidator();

            var res = new List<DistributorResult>();
            if (genLeft)
            {
                var byPathDistributorL = new ByPathDistributor(l, dptMarkers, stepRange, 0f, validator);
                byPathDistributorL.rotateAlongPath = true;
                byPathDistributorL.DPTPostProcessFunc = Rotate180;
                res.AddRange(byPathDistributorL.Distribute());
            }

            if (genRight)
            {
                var byPathDistributorR = new ByPathDistributor(r, dptMarkers, stepRange, 0f, validator);
                byPathDistributorR.rotateAlongPath = true;
                res.AddRange(byPathDistributorR.Distribute());
            }

            var chunker = new IndirectChunker();
            return chunker.GenerateChunks("Delineators", res);
        }

        private static DistributorPoint Rotate180(DistributorPoint dpt)
        {
            dpt.trs = Rotate180(dpt.trs);
            return dpt;
        }

        private static Matrix4x4 Rotate180(Matrix4x4 trs)
        {
            var rot = trs._R().FlipAcrossY();
            trs = trs.CopySetR(rot);
            return trs;
        }

        /// <summary>
        /// Multiplying on the right applies the 90 degree yaw in the transform's own frame, which
        /// turns the barrier relative to the path direction.
        /// </summary>
        private static Matrix4x4 RotateRoadBarrier(Matrix4x4 trs)
        {
            trs = trs.CopySetR(trs._R() * Quaternion.Euler(0, 90, 0));
            return trs;
        }

        private static Matrix4x4 RotateRoadBarrier180(Matrix4x4 trs)
        {
            trs = trs.CopySetR(trs._R() * Quaternion.Euler(0, -90, 0));
            return trs;
        }

        /// <summary>
        /// Each path gets one walker, reused for every hill whose XZ bounds overlap the path's
        /// bounds; that cheap test runs before the full intersection. Each crossing adds ten points
        /// at offsets from -5 to +4 times extraPointsOffset, and offsets longer than the path are
        /// skipped. Distinct drops only exactly equal vectors before they are inserted.
        /// </summary>
        public static void AddHillIntersectionPoints(List<MPath> paths, float extraPointsOffset = 1.0f)
        {
            var hills = AreaDataAggregator.active.hillActualSlopeShapes;
            foreach (var path in paths)
            {
                var walker = new MPathWalker(path);
                foreach (var hill in hills)
                {
                    if (path.bounds.IntersectsXZ(hill.bounds))
                    {
                        var isPoints = meldefen.Math3d.Intersections.PathShapeIntersection(path, hill);

                        var wpts = new List<Vector3>();
                        foreach (var isPt in isPoints)
                        {
                            for (int i = -5; i < 5; i++)
                            {
                                var dist = i * extraPointsOffset;

                                if (Mathf.Abs(dist) > walker.length)
                                    continue;
                                wpts.Add(walker.Walk(isPt, dist));
                            }
                        }
                        wpts.Distinct().ForEach(wp => walker.InsertPoint(wp));
                    }
                }
            }

        }
    }
}
