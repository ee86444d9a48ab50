/*
 * Checks PathUtils against small hand-built paths: walking back along a path, transforming a path
 * by a matrix, dropping straight points, and the distance from a point to a closed or open square.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class PathUtilsTests
    {
        [Fact]
        public void AWalkBackFromTheEndStopsAtTheFirstPoint()
        {
            var bend = new[] { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 4) };
            // The legs are 3 and 4 long, so walking back 4 from (3,0,4) lands on the corner.
            Assert.Equal(new Vector3(3, 0, 0), PathUtils.GetPointAlongPath_Invert(bend, 4));
            Assert.Equal(new Vector3(1, 0, 0), PathUtils.GetPointAlongPath_Invert(bend, 6));
            // A walk of 9 is longer than the 7-long path, so it stops at the first point.
            Assert.Equal(Vector3.zero, PathUtils.GetPointAlongPath_Invert(bend, 9));
        }

        [Fact]
        public void TransformingAPathAppliesTheTranslation()
        {
            var trs = Matrix4x4.TRS(new Vector3(5, 0, 0), Quaternion.identity, Vector3.one * 2);
            // The scale of 2 also applies: (1,0,1) becomes (2,0,2), then the offset makes it
            // (7,0,2).
            Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(7, 0, 2) },
                PathUtils.TransformPath(new[] { Vector3.zero, new Vector3(1, 0, 1) }, trs));
        }

        [Fact]
        public void StreamliningKeepsTurnsUpToTheLastCornerAndDropsStraightPoints()
        {
            var l = new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(20, 0, 10) };
            Assert.Equal(new[] { l[0], l[2], l[3] }, PathUtils.StreamlinePath(l, false, 45, 100).points);
            // With a fourth argument of 10, no point is dropped.
            Assert.Equal(l, PathUtils.StreamlinePath(l, false, 45, 10).points);
        }

        [Fact]
        public void DistanceToALoopIsNegativeInsideAndCountsTheClosingEdge()
        {
            var square = Construct.MakeRectangleByCorner(Vector3.zero, 10, 10);
            // The point is 2 from the x = 0 edge, and inside the square, so the distance is
            // negative.
            Assert.Equal(-2f, PathUtils.GetDistanceToPath(new Vector3(2, 0, 5), square), 4);
            Assert.Equal(3f, PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square), 4);
            // Passing false leaves out the closing edge, so the nearest point is the corner
            // (10,0,10), at sqrt(5² + 3²).
            Assert.Equal(Mathf.Sqrt(34), PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square, false), 4);
            Assert.Equal(new Vector3(5, 0, 10), new Vector3(5, 0, 13).GetClosestPoint(square));
        }
    }
}
