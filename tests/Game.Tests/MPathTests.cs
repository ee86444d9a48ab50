/*
 * Checks MPath construction from point lists, including closing a loop and rejecting degenerate
 * input, and how BreakUpSegments places points along each segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class MPathTests
    {
        [Fact]
        public void LoopingClosesAPathButAFlatLoopOrOnePointIsNoPath()
        {
            // The four corners of a 4 by 4 rectangle, looped, give five points with the first
            // repeated; the perimeter is 16 and there are four segments of nonzero length.
            var path = new MPath(Construct.MakeRectangleByCorner(Vector3.zero, 4, 4), true);
            Assert.True(path.isClosed);
            Assert.Equal(5, path.Count);
            Assert.Equal(16f, path.length, 4);
            Assert.Equal(4, path.GetSegments().Count(s => s.magnitude > 0));
            // Collinear points that return to the start form a loop with no area, and this case,
            // like a single point, throws ArgumentException.
            var flat = new List<Vector3> { Vector3.zero, Vector3.right, Vector3.right * 2, Vector3.zero };
            Assert.Throws<ArgumentException>(() => new MPath(flat));
            Assert.Throws<ArgumentException>(() => new MPath(new List<Vector3> { Vector3.zero }));
        }

        [Fact]
        public void BreakingUpRestartsTheSpacingAtEveryVertex()
        {
            // With a spacing of 2, the 5-unit first leg gives x 0, 2, 4 and then its end at 5; the
            // spacing restarts at that vertex, so the 3-unit second leg gives z 2 and then its end
            // at 3.
            var path = new MPath(new List<Vector3> { Vector3.zero, new Vector3(5, 0, 0), new Vector3(5, 0, 3) });
            var broken = path.BreakUpSegments(2);
            Assert.Equal(new[] { 0f, 2f, 4f, 5f, 5f, 5f }, broken.points.Select(p => p.x));
            Assert.Equal(new[] { 0f, 0f, 0f, 0f, 2f, 3f }, broken.points.Select(p => p.z));
        }
    }
}
