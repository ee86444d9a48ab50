/*
 * Collects each road path's crossings with other road paths and the sections it is cut into.
 * ParseRoadPath creates one RoadIntersectionParser per path and feeds it every other path whose XZ
 * bounds overlap. It then copies the parser's intersections and section paths into a RoadData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Mapping
{
    public class RoadData
    {
        public MPath mPath;
        public List<RoadIntersection> intersections;
        public List<MPath> sectionPaths;

        /// <summary>
        /// The path is required. Both lists start empty and are filled by ParseRoadPath.
        /// </summary>
        public RoadData(MPath mPath)
        {
            this.mPath = mPath ?? throw new ArgumentNullException("mPath");
            intersections = new List<RoadIntersection>();
            sectionPaths = new List<MPath>();
        }

        /// <summary>
        /// Parses each of the area's roads once, against the area's other roads and then every
        /// relevant neighbouring area's, so one result holds all of a road's crossings.
        /// </summary>
        public static List<RoadData> ParseRoadNetwork(RoadArea area)
        {
            List<RoadArea> relevantAreas = RoadAreaUtils.GetRelevantRoadAreas(area, includeThisArea: false);

            List<MPath> sPaths = area.GetStreamlinedPaths();
            // The area's own list finds crossings between its own roads; self-crossing is
            // excluded in ParseRoadPath by the reference check.
            var others = new List<(List<MPath>, RoadParameters)> { (sPaths, area.parameters.roadParameters) };
            foreach (RoadArea a in relevantAreas)
                others.Add((a.GetStreamlinedPaths(), a.parameters.roadParameters));

            return sPaths.Select(p => ParseRoadPath(p, others, area.parameters.roadParameters)).ToList();
        }

        /// <summary>
        /// Each path is checked against the single otherPaths group only, so crossings among the
        /// paths themselves are not found. roadParamsA describes the paths and roadParamsB
        /// describes the others.
        /// </summary>
        public static List<RoadData> ParseRoadNetwork(List<MPath> paths, List<MPath> otherPaths, RoadParameters roadParamsA, RoadParameters roadParamsB)
        {
            List<RoadData> datas = new List<RoadData>();
            for (int i = 0; i < paths.Count; i++)
            {
                RoadData a = ParseRoadPath(paths[i], new List<(List<MPath>, RoadParameters)> { (otherPaths, roadParamsB) }, roadParamsA);
                datas.Add(a);
            }

            return datas;
        }

        /// <summary>
        /// The parser keeps its state across all groups, so sections cut against one group are cut
        /// again by later groups.
        /// </summary>
        private static RoadData ParseRoadPath(MPath mPath, List<(List<MPath> paths, RoadParameters roadParams)> others, RoadParameters roadParamsA)
        {
            RoadData data = new RoadData(mPath);
            RoadIntersectionParser dataParser = new RoadIntersectionParser(mPath, roadParamsA);
            foreach (var (otherPaths, roadParamsB) in others)
            {
                for (int i = 0; i < otherPaths.Count; i++)
                {
                    MPath otherPath = otherPaths[i];
                    // The XZ bounds test skips pairs of paths that cannot cross, before any
                    // per-segment work is done.
                    if (mPath.bounds.IntersectsXZ(otherPath.bounds) && mPath != otherPath)
                    {
                        dataParser.ParsePath(otherPath, roadParamsB);
                    }
                }
            }
            // Results are copied only after every group has been parsed.
            data.intersections.AddRange(dataParser.intersections);
            data.sectionPaths.AddRange(dataParser.sectionPaths);

            return data;
        }
    }
}
