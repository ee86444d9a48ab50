using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class PathUtilsTests
    {
        [Fact]
        public void DistanceToALoopIsNegativeInsideAndCountsTheClosingEdge()
        {
            var square = Construct.MakeRectangleByCorner(Vector3.zero, 10, 10);
            Assert.Equal(-2f, PathUtils.GetDistanceToPath(new Vector3(2, 0, 5), square), 4);
            Assert.Equal(3f, PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square), 4);
            Assert.Equal(Mathf.Sqrt(34), PathUtils.GetDistanceToPath(new Vector3(5, 0, 13), square, false), 4);
            Assert.Equal(new Vector3(5, 0, 10), new Vector3(5, 0, 13).GetClosestPoint(square));
        }
    }
}
