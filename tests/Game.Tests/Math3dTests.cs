/*
 * Checks segment intersection and crossing tests on the XZ plane, and how InsertPointsAlongPath
 * adds points with and without closing the path.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class Math3dTests
    {
        [Fact]
        public void SegmentsMeetWhereTheyCrossAndNotWhereOnlyTheirLinesDo()
        {
            // The diagonals of a 4 by 4 square cross at their midpoints, (2, 0, 2).
            Assert.True(Intersections.SegmentSegmentIntersection(Vector3.zero, new Vector3(4, 0, 4), new Vector3(0, 0, 4), new Vector3(4, 0, 0), out var hit));
            Assert.Equal(new Vector3(2, 0, 2), hit);
            // The segment from the origin to (1, 0, 1) lies on the same line but stops short of
            // (2, 0, 2), so both methods report no intersection.
            Assert.False(Intersections.SegmentSegmentIntersection(Vector3.zero, new Vector3(1, 0, 1), new Vector3(0, 0, 4), new Vector3(4, 0, 0), out _));
            Assert.True(Intersections.AreLineSegmentsCrossing(Vector3.zero, new Vector3(4, 0, 4), new Vector3(0, 0, 4), new Vector3(4, 0, 0)));
            Assert.False(Intersections.AreLineSegmentsCrossing(Vector3.zero, new Vector3(1, 0, 1), new Vector3(0, 0, 4), new Vector3(4, 0, 0)));
        }

        [Fact]
        public void InsertingPointsKeepsEveryOriginalPointOfAnOpenPath()
        {
            var line = new List<Vector3> { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 4) };
            // With 1 and false, each of the two segments gets one midpoint, at x 2 and then (4, 0,
            // 2), and all three original points are kept.
            Assert.Equal(new[] { 0f, 2f, 4f, 4f, 4f }, Modify.InsertPointsAlongPath(line, 1, false).ConvertAll(p => p.x));
            // Without false the count is 6: three originals plus one point on each of three
            // segments, so the segment back to the start is split too.
            Assert.Equal(6, Modify.InsertPointsAlongPath(line, 1).Count);
        }
    }
}
