/*
 * Runs ShapeClip boolean operations on two squares and checks the shapes produced by their areas.
 */
using meldefen.Math3d;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class ShapeClipTests
    {
        [Fact]
        public void CuttingAnInnerSquareLeavesOneShapeWithAHole()
        {
            var clip = new ShapeClip();
            clip.AddPath(Construct.MakeRectangleByCorner(Vector3.zero, 10, 10), ShapeClip.PathType.Subject);
            clip.AddPath(Construct.MakeRectangleByCorner(new Vector3(3, 0, 3), 4, 4), ShapeClip.PathType.Clip);

            // Subtracting a 4×4 square from inside a 10×10 square cannot split the outer shape. It
            // leaves one shape with one hole and an area of 100 − 16.
            clip.Execute(ShapeClip.CutType.Diff);

            var shape = Assert.Single(clip.result_mShapes);
            Assert.Single(shape.holes);
            Assert.Equal(84f, shape.GetSurfaceArea(), 2);
        }

        [Fact]
        public void IntersectingKeepsOnlyTheOverlap()
        {
            var clip = new ShapeClip();
            clip.AddPath(Construct.MakeRectangleByCorner(Vector3.zero, 10, 10), ShapeClip.PathType.Subject);
            clip.AddPath(Construct.MakeRectangleByCorner(new Vector3(5, 0, 5), 10, 10), ShapeClip.PathType.Clip);

            // The second square is offset by (5, 5), so only a 5×5 corner overlaps, with an area
            // of 25.
            clip.Execute(ShapeClip.CutType.Intersect);

            Assert.Equal(25f, Assert.Single(clip.result_mShapes).GetSurfaceArea(), 2);
        }
    }
}
