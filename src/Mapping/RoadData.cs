using System;
using System.Collections.Generic;

namespace meldefen.Mapping
{
    public class RoadData
    {
        public MPath mPath;
        public List<RoadIntersection> intersections;
        public List<MPath> sectionPaths;

        public RoadData(MPath mPath)
        {
            // A null path is rejected at once so later bounds and segment calls cannot fail on it.
            this.mPath = mPath ?? throw new ArgumentNullException("mPath");
            intersections = new List<RoadIntersection>();
            sectionPaths = new List<MPath>();
        }

        /// <summary>
        /// Parses the area's own roads against each other, then against every relevant neighbouring
        /// area, so each of this area's paths can appear in several results.
        /// </summary>
        public static List<RoadData> ParseRoadNetwork(RoadArea area)
        {
            List<RoadArea> relevantAreas = RoadAreaUtils.GetRelevantRoadAreas(area, includeThisArea: false);
            List<RoadData> datas = new List<RoadData>();

            List<MPath> sPaths = area.GetStreamlinedPaths();
            // Passing the same list twice finds crossings between the area's own roads;
            // self-crossing is excluded in ParseRoadPath by the reference check.
            datas.AddRange(ParseRoadNetwork(sPaths, sPaths, area.parameters.roadParameters, area.parameters.roadParameters));

            foreach (RoadArea a in relevantAreas)
            {
                List<MPath> otherPaths = a.GetStreamlinedPaths();

                datas.AddRange(ParseRoadNetwork(sPaths, otherPaths, area.parameters.roadParameters, a.parameters.roadParameters));
            }

            return datas;
        }

        public static List<RoadData> ParseRoadNetwork(List<MPath> paths, List<MPath> otherPaths, RoadParameters roadParamsA, RoadParameters roadParamsB)
        {
            List<RoadData> datas = new List<RoadData>();
            for (int i = 0; i < paths.Count; i++)
            {
                RoadData a = ParseRoadPath(paths[i], otherPaths, roadParamsA, roadParamsB);
                datas.Add(a);
            }

            return datas;
        }

        /// <summary>
        /// Section paths of the result come from the parser; if nothing crosses, the single section
        /// is the whole path.
        /// </summary>
        private static RoadData ParseRoadPath(MPath mPath, List<MPath> otherPaths, RoadParameters roadParamsA, RoadParameters roadParamsB)
        {
            RoadData data = new RoadData(mPath);
            RoadIntersectionParser dataParser = new RoadIntersectionParser(mPath, roadParamsA);
            for (int i = 0; i < otherPaths.Count; i++)
            {
                MPath otherPath = otherPaths[i];
                // A cheap XZ bounds test skips paths that cannot cross before segment work is
                // done.
                if (mPath.bounds.IntersectsXZ(otherPath.bounds) && mPath != otherPath)
                {
                    dataParser.ParsePath(otherPath, roadParamsB);
                }
            }
            data.intersections.AddRange(dataParser.intersections);
            data.sectionPaths.AddRange(dataParser.sectionPaths);

            return data;
        }
    }
}
