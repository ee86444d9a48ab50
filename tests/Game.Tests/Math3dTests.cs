using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class Math3dTests
    {
        [Fact]
        public void TheNotchOfAConcavePolygonIsOutside()
        {
            var l = new List<Vector3> { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 2), new Vector3(2, 0, 2), new Vector3(2, 0, 4), new Vector3(0, 0, 4) };
            Assert.True(l.IsPointInPathXZ(new Vector3(1, 0, 3)));
            Assert.True(l.IsPointInPathXZ(new Vector3(3, 0, 1)));
            Assert.False(l.IsPointInPathXZ(new Vector3(3, 0, 3)));
        }

        [Fact]
        public void ATurnedRectangleHoldsItsCentreButNotItsBoundingCorner()
        {
            Vector3 a = new Vector3(0, 0, -2), b = new Vector3(2, 0, 0), c = new Vector3(0, 0, 2), d = new Vector3(-2, 0, 0);
            Assert.True(Checks.IsPointInRectangle(new Vector3(0.5f, 0, 0.5f), a, c, b, d));
            Assert.False(Checks.IsPointInRectangle(new Vector3(1.8f, 0, 1.8f), a, c, b, d));
            Assert.True(Checks.SegmentOverlapsRectangle(new Vector3(-5, 0, 0.1f), new Vector3(5, 0, 0.1f), a, b, c, d));
            Assert.False(Checks.SegmentOverlapsRectangle(new Vector3(-5, 0, 3), new Vector3(5, 0, 3), a, b, c, d));
        }

        [Fact]
        public void SegmentsMeetWhereTheyCrossAndNotWhereOnlyTheirLinesDo()
        {
            Assert.True(Intersections.SegmentSegmentIntersection(Vector3.zero, new Vector3(4, 0, 4), new Vector3(0, 0, 4), new Vector3(4, 0, 0), out var hit));
            Assert.Equal(new Vector3(2, 0, 2), hit);
            Assert.False(Intersections.SegmentSegmentIntersection(Vector3.zero, new Vector3(1, 0, 1), new Vector3(0, 0, 4), new Vector3(4, 0, 0), out _));
            Assert.True(Intersections.AreLineSegmentsCrossing(Vector3.zero, new Vector3(4, 0, 4), new Vector3(0, 0, 4), new Vector3(4, 0, 0)));
            Assert.False(Intersections.AreLineSegmentsCrossing(Vector3.zero, new Vector3(1, 0, 1), new Vector3(0, 0, 4), new Vector3(4, 0, 0)));
        }

        [Fact]
        public void ProjectionsClampToTheSegmentAndBarycentricsFollowTheExample()
        {
            Assert.Equal(new Vector3(4, 0, 0), Queries.ProjectPointOnSegment(Vector3.zero, new Vector3(10, 0, 0), new Vector3(4, 3, 0)));
            Assert.Equal(Vector3.zero, Queries.ProjectPointOnSegment(Vector3.zero, new Vector3(10, 0, 0), new Vector3(-2, 1, 0)));
            Assert.Equal(new Vector3(0.5f, 0.25f, 0.25f), Queries.GetBarycentricCoordsXZ(new Vector3(0.25f, 0, 0.25f), Vector3.zero, Vector3.right, Vector3.forward));
        }
    }
}
