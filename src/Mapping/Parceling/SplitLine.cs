/*
 * A cut through a parcel. The constructor needs at least two points and throws otherwise. It clips
 * the polyline to the parcel's shape, keeps only the first piece, resamples it at spacing 10, and
 * offsets it by width into the shapes that Parcel later subtracts. If the line misses the parcel,
 * or fewer than two points remain, degenerateSplitLine is set and shape stays null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class SplitLine
    {
        public MPath path;
        public List<MShape> shape;
        public bool degenerateSplitLine;
        protected IParcel targetParcel;
        protected float width;

        public SplitLine(IParcel targetParcel, List<Vector3> points, float width)
        {
            if (points.Count < 2)
            {
                throw new Exception($"SplitLine need at least 2 points to be formed. Points received: {points.Count.ToString()}");
            }

            this.targetParcel = targetParcel;
            path = new MPath(points);
            this.width = width;
            RecalculateLine();
        }

        protected virtual void RecalculateLine()
        {
            ShapeClip clipper = new ShapeClip();
            // The line is the open subject and the parcel shape is the clip, so Intersect keeps
            // only the parts of the line inside the parcel.
            clipper.AddPath(path, ClipperShapeBase.PathType.Subject);
            clipper.AddShape(targetParcel.shape, ClipperShapeBase.PathType.Clip);

            clipper.Execute(ShapeClip.CutType.Intersect);

            List<MPath> intersected = clipper.result_mPaths;

            if (intersected.Count == 0)
            {
                degenerateSplitLine = true;
                return;
            }
            
            // Only the first piece is used. A line that crosses the parcel in several pieces cuts
            // along the first one only.
            List<Vector3> interpolatedPoints = intersected[0].GetRegularPoints(10f);
            // The resampling walks back from the end and leaves out the start, where the line
            // meets the parcel's edge; without it the cut stops short and divides nothing.
            interpolatedPoints.Add(intersected[0].points[0]);
            
            if (interpolatedPoints.Count < 2)
            {
                degenerateSplitLine = true;
                return;
            }

            path = new MPath(interpolatedPoints);
            shape = RecalculateShape();
        }

        protected List<MShape> RecalculateShape()
        {
            ShapeOffset offset = new ShapeOffset(width);
            // The resampled line is widened by width into closed outlines, which form the strip
            // removed from the parcel.
            offset.AddPath(path, ShapeOffset.eAddType.ClosedPath);
            offset.Execute();
            return offset.result_mShapes;
        }
    }
}
