/*
 * Splits one road path into sections wherever it crosses other paths, and records each crossing.
 * It starts with the path as its only section. Each public ParsePath call cuts the current
 * sections again against one more path, so results build up across calls. segmentBuff gathers
 * segments until AddSecPath turns them into a section and clears the buffer, so it must be empty
 * between sections.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;

namespace meldefen.Mapping
{
    public class RoadIntersectionParser
    {
        public List<MPath> sectionPaths { get; protected set; }
        public List<RoadIntersection> intersections { get; protected set; }

        private List<MSegment> segmentBuff;
        private RoadParameters roadParams;
        private bool checkOnlyEdgeSegments;

        /// <summary>
        /// When checkOnlyEdgeSegments is set (the default), segments within this distance of either
        /// path end are kept whole, and crossings there are not recorded.
        /// </summary>
        private const float EdgeDistance = 50f;

        public RoadIntersectionParser(MPath mPath, RoadParameters roadParams, bool checkOnlyEdgeSegments = true)
        {
            sectionPaths = new List<MPath>() { mPath };
            intersections = new List<RoadIntersection>();
            segmentBuff = new List<MSegment>();
            this.roadParams = roadParams;
            this.checkOnlyEdgeSegments = checkOnlyEdgeSegments;
        }

        /// <summary>
        /// For each existing section, repeatedly pops the last section and re-splits it against path B
        /// until a pass yields no new split, so one crossing per pass is enough to finally cut every section.
        /// </summary>
        public void ParsePath(MPath mPathB, RoadParameters roadParamsB)
        {
            MPath mPathA;
            bool hadNewPaths;
            // The sections are copied out and the list is cleared, because the private ParsePath
            // appends its output sections to sectionPaths.
            List<MPath> pendingPaths = new List<MPath>(sectionPaths);
            sectionPaths.Clear();
            foreach (MPath pendingPath in pendingPaths)
            {
                sectionPaths.Add(pendingPath);
                do
                {
                    // An uncut section is rebuilt from its own segments and re-added by the final
                    // AddSecPath. Popping it first keeps it from appearing twice.
                    mPathA = sectionPaths.Last();
                    sectionPaths.RemoveAt(sectionPaths.Count - 1);

                    ParsePath(mPathA, mPathB, roadParamsB, out hadNewPaths);
                } while (hadNewPaths);
            }

            // A crossing can be recorded more than once across passes and calls, so duplicates are
            // removed with the comparer.
            if (intersections.Count > 1)
            {
                RoadIntersectionEqualityComparer comparer = new RoadIntersectionEqualityComparer();
                intersections = intersections.Distinct(comparer).ToList();
            }
        }

        private void ParsePath(MPath mPathA, MPath mPathB, RoadParameters roadParamsB, out bool hadNewPaths)
        {
            MPathWalker walkerA = checkOnlyEdgeSegments ? new MPathWalker(mPathA) : null;
            hadNewPaths = false;

            List<MSegment> segmentsA = mPathA.GetSegments();
            List<MSegment> segmentsB = mPathB.GetSegments();
            for (int i = 0; i < segmentsA.Count; i++)
            {
                MSegment segA = segmentsA[i];
                if (checkOnlyEdgeSegments && IsEdgeSegment(walkerA, segA, i, segmentsA.Count))
                {
                    segmentBuff.Add(segA);
                    continue;
                }

                if (!segA.bounds.IntersectsXZ(mPathB.bounds))
                {
                    segmentBuff.Add(segA);
                    continue;
                }

                if (ParseSegment(mPathA, segA, mPathB, segmentsB, roadParamsB))
                {
                    hadNewPaths = true;
                }
            }

            // Flushes the segments after the last cut as the final section. When nothing was cut,
            // this is the whole path.
            AddSecPath(segmentBuff);
        }

        /// <summary>
        /// Segments in the first half by index are measured from the path start at seg.start; later
        /// ones are measured from the path end at seg.end. Example: with 10 segments, index 4 uses
        /// GetDist, and index 5 (since 5 &gt;= 5) uses GetDistFromEnd.
        /// </summary>
        private bool IsEdgeSegment(MPathWalker walker, MSegment seg, int index, int segCount)
        {
            float dist;
            if (index >= segCount / 2f)
                dist = walker.GetDistFromEnd(seg.end);
            else
                dist = walker.GetDist(seg.start);

            return dist <= EdgeDistance;
        }

        /// <summary>
        /// Returns true only when segA was actually cut. Every crossing found is recorded even when
        /// it is not cut.
        /// </summary>
        private bool ParseSegment(MPath mPath, MSegment segA, MPath mPathB, List<MSegment> segmentsB, RoadParameters roadParamsB)
        {
            RoadAreaUtils.GetSegmentIntersections(segA, segmentsB, out List<UnityEngine.Vector3> points, out List<int> indexes);
            if (points.Count == 0)
            {
                segmentBuff.Add(segA);
                return false;
            }

            for (int p = 0; p < points.Count; p++)
            {
                RoadIntersection intersection = new RoadIntersection(points[p], roadParams, mPath, segA, roadParamsB, mPathB, segmentsB[indexes[p]]);
                intersections.Add(intersection);
            }

            // If the head piece up to the first crossing equals segA, the segment is kept whole
            // and does not split the path.
            MSegment clSeg = new MSegment(segA.start, points.First());
            if (MSegment.AreSegmentsEqual(clSeg, segA))
            {
                segmentBuff.Add(segA);
                return false;
            }


            // Example: a segA from x=0 to x=10 crossed at 3 and 7 closes the current section with
            // 0 to 3. It emits 3 to 7 as a one-segment section and leaves 7 to 10 in the buffer to
            // start the next section.
            segmentBuff.Add(clSeg);
            AddSecPath(segmentBuff);

            for (int p = 0; p < points.Count - 1; p++)
            {
                MSegment clSeg2 = new MSegment(points[p], points[p + 1]);
                // Zero-length pieces between coincident crossings are not emitted.
                if (clSeg2.magnitude != 0)
                {
                    segmentBuff.Add(clSeg2);
                    AddSecPath(segmentBuff);
                }
            }

            segmentBuff.Add(new MSegment(points.Last(), segA.end));

            return true;
        }

        private void AddSecPath(List<MSegment> segments)
        {
            MPath addPath = new MPath(segments);

            // The buffer is cleared either way, so the segments of an invalid path are dropped.
            if (addPath.isValid)
            {
                sectionPaths.Add(addPath);
            }

            segmentBuff.Clear();
        }
    }
}
