/*
 * Builds an irregular flat outline from overlapping jittered rectangles. One rectangle sits at the
 * given position, and rectCount more are centred at random points within the initial extents. Each
 * corner is moved through WPUtils.RandomizePosition with the maxDeformation components, and
 * ShapeClip unions all the rectangles into the stored shapes.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen {
    public class RandomShape
    {
        protected Vector2 maxDeformation;

        public List<MShape> shapes { get; private set; }

        public RandomShape(Vector3 position, Vector2 initialSize, Vector2 maxDeformation, int rectCount = 2)
        {
            this.maxDeformation = maxDeformation;
            // The height is 0, so the bounds lie flat on the XZ plane.
            Bounds bounds = new Bounds(position, new Vector3(initialSize.x, 0f, initialSize.y));

            shapes = MultipleRectangles(rectCount, bounds);
        }

        private List<MShape> MultipleRectangles(int shapeCount, Bounds initBounds)
        {
            ShapeClip solution = new ShapeClip();
            // The centre rectangle is the subject and the others are clips; the union merges them
            // all.
            solution.AddPath(DistortedRectangle(initBounds.center, initBounds.size._XZ2D()), ClipperShapeBase.PathType.Subject, true);
            // rectCount rectangles are added on top of the first, so the default of 2 gives three
            // in total.
            for (int i = 0; i < shapeCount; i++)
            {
                Vector3 anotherCenter = WPUtils.RandomizePosition(initBounds.center, initBounds.extents.x, initBounds.extents.z);
                solution.AddPath(DistortedRectangle(anotherCenter, initBounds.size._XZ2D()), ClipperShapeBase.PathType.Clip, true);
            }
            solution.Execute(ShapeClip.CutType.Union);

            return solution.result_mShapes;
        }

        private List<Vector3> DistortedRectangle(Vector3 position, Vector2 initialSize)
        {
            var baseRectangle = Construct.MakeRectangle(position, initialSize.x, initialSize.y, 0f);
            for (int i = 0; i < baseRectangle.Count; i++)
            {
                // Each corner of the base rectangle is moved separately, so the outline is no
                // longer a true rectangle.
                baseRectangle[i] = WPUtils.RandomizePosition(baseRectangle[i], maxDeformation.x, maxDeformation.y);
            }
            return baseRectangle;
        }

    }
}
