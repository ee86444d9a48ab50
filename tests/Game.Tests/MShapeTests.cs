/*
 * Checks an MShape made of a 10 by 10 square with a 2 by 2 hole from (4, 4) to (6, 6) for
 * containment, area, closest point and signed distance.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class MShapeTests
    {
        static MShape Framed() => new MShape(new MPath(Construct.MakeRectangleByCorner(Vector3.zero, 10, 10), true),
            new List<MPath> { new MPath(Construct.MakeRectangleByCorner(new Vector3(4, 0, 4), 2, 2), true) });

        [Fact]
        public void AHoleIsOutsideTheShapeOffItsAreaAndMeasuredAsOutside()
        {
            var shape = Framed();
            Assert.True(shape.ContainsPoint(new Vector3(1, 0, 1)));
            Assert.False(shape.ContainsPoint(new Vector3(5, 0, 5)));
            // The hole's area is taken away: 100 minus 4 gives 96.
            Assert.Equal(96f, shape.GetSurfaceArea(), 3);
            // A point inside the hole snaps to the hole's nearest edge at x = 4, half a unit away.
            Assert.Equal(new Vector3(4, 0, 5), shape.GetClosestPoint(new Vector3(4.5f, 0, 5)));
            // Distances are signed: the point (1, 5) lies inside the shape, 1 unit from the outer
            // edge x = 0, and gives -1, while points in the hole or beyond the square come out
            // positive.
            Assert.Equal(-1f, Queries.DistancePointToMShape(shape, new Vector3(1, 0, 5)), 4);
            Assert.Equal(0.5f, Queries.DistancePointToMShape(shape, new Vector3(4.5f, 0, 5)), 4);
            Assert.Equal(2f, Queries.DistancePointToMShape(shape, new Vector3(12, 0, 5)), 4);
        }
    }
}
