/*
 * Generates a divided highway: the area's open paths are split into two parallel carriageways,
 * each carriageway is streamlined and built as road, and barriers and delineators are added when
 * their prefabs are set.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping {
    public class HighwayArea : RoadArea {
        public const float twinPathOffset = 2f;

        public override string prefix { get { return "Highway_"; } }
        /// <summary>
        /// Two road widths plus the gap between them; a road 10 wide gives 22.
        /// </summary>
        public override float totalWidth { get { return parameters.roadParameters.totalWidth * 2 + twinPathOffset; } }

        /* MonoBehaviour */
        protected override void Reset() {
            base.Reset();
            areaColor = Color.cyan._AdjHSV(1.7f, .8f, 1);
        }

        public override List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();
            RoadParameters roadParams = parameters.roadParameters;

            /* twin paths */
            List<MPath> streamlinedLeft, streamlinedRight;
            // The twin spacing is the road width plus the 2-unit gap, applied to produce the left
            // and right path sets.
            PathUtils.GetTwinPaths(GetOpenPaths(), twinPathOffset + parameters.roadParameters.totalWidth, out streamlinedLeft, out streamlinedRight);
            streamlinedLeft = streamlinedLeft.Select(p => PathUtils.MakeStreamlinedPath(p, roadParams.maxAngleDiff, roadParams.segLength, 0.2f)).ToList();
            streamlinedLeft.ForEach(p => {
                // Reverses the point order of each left path; the reversed list is passed to
                // SetPoints, so the change holds whether points returns the stored list or a copy.
                List<Vector3> reversed = p.points;
                reversed.Reverse();
                p.SetPoints(reversed);
            });
            streamlinedRight = streamlinedRight.Select(p => PathUtils.MakeStreamlinedPath(p, roadParams.maxAngleDiff, roadParams.segLength, 0.2f)).ToList();

            List<MPath> allPaths = new List<MPath>();
            allPaths.AddRange(streamlinedLeft);
            allPaths.AddRange(streamlinedRight);

            // Both carriageways go into a single call, with the same list given as both path
            // arguments.
            List<GameObject> roadPass = RoadAreaUtils.GenerateRoads("Highway " + roadParams.name, roadParams, allPaths, allPaths);

            res.AddRange(roadPass);

            if (parameters.wall != null) {
                // Barriers follow the area's own streamlined paths, not the twin carriageways.
                List<GameObject> barriers = RoadAreaUtils.GenerateBarriers(GetStreamlinedPaths(), parameters.wallOffset, parameters.wall);
                res.AddRange(barriers);
            }

            if (parameters.delinator != null) {
                // Delineators are built separately for each side, each using the width of a single
                // road.
                res.Add(RoadAreaUtils.GenerateDelineators(
                    streamlinedLeft, 
                    parameters.roadParameters.totalWidth,
                    parameters.delinator, 
                    parameters.delineatorStep,
                    false, true));
                res.Add(RoadAreaUtils.GenerateDelineators(
                    streamlinedRight, 
                    parameters.roadParameters.totalWidth, 
                    parameters.delinator, 
                    parameters.delineatorStep,
                    false, true));
            }

            return res;
        }
    }
}
