using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class PathUtilsTests
    {
        static readonly List<Vector3> bend = new List<Vector3> { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 4) };

        [Fact]
        public void AnOffsetCarriesOverIntoTheNextSegmentAndStopsAtTheEnd()
        {
            Assert.Equal(new Vector3(3, 0, 2), bend.GetPointAlongPath(5));
            Assert.Equal(bend.Last(), bend.GetPointAlongPath(9));
            Assert.Equal(new Vector3(3, 0, 2.25f), bend.GetPointAlongPathByPercent(0.75f));
        }

        [Fact]
        public void DistanceToALoopIsNegativeInsideAndCountsTheClosingEdge()
        {
            var square = Construct.MakeRectangleByCorner(Vector3.zero, 10, 10);
            Assert.Equal(-2f, PathUtils.GetDistanceToPath(new Vector3(2, 0, 5), square), 4);
            Assert.Equal(3f, PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square), 4);
            Assert.Equal(Mathf.Sqrt(34), PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square, false), 4);
            Assert.Equal(new Vector3(5, 0, 0), new Vector3(5, 0, -3).GetClosestPoint(square));
        }
    }
}
