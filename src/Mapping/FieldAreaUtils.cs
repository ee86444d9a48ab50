/*
 * Provides the two geometric steps of field subdivision. GetMajorRotation orients a shape along
 * its longest boundary segment. SubdivideStep lays regular strips across a shape at a given
 * rotation, widens them into divider polygons, and subtracts those polygons to leave the plots
 * between them.
 */
using System.Linq;
using System.Collections.Generic;
using MoreLinq;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping
{
    public static class FieldAreaUtils
    {
        public static Quaternion GetMajorRotation(MShape mShape)
        {
            // MaxBy picks the longest boundary segment, and LookRotation faces along its direction
            // vector.
            var segment = mShape.boundaryPath.GetSegments().MaxBy(s => s.magnitude);
            return Quaternion.LookRotation(segment.vector);
        }

        public static int SubdivideStep(MShape mShape, Quaternion rotation, FloatRange subdiv, FloatRange dividerWidth, float segLength, 
                out List<MShape> subDivShapes, out List<MShape> dividerShapes, out List<MPath> dividerStrips)
        {
            subDivShapes = new List<MShape>();
            dividerShapes = new List<MShape>();
            dividerStrips = new List<MPath>();

            // The strip spacing comes from subdiv, and the segment length is turned into a fixed
            // range.
            var rStrips = new RegularStrips(mShape, rotation, subdiv, FloatRange.from(segLength));
            var nonSubdivPaths = rStrips.strips;

            // The raw strips are returned as divider centre lines before they are widened.
            dividerStrips.AddRange(nonSubdivPaths);

            // One random width is drawn per call, so every divider produced by one step has the
            // same width.
            var offsetter = new ShapeOffset(dividerWidth.randomValue);
            offsetter.AddPaths(nonSubdivPaths, ShapeOffset.eAddType.ClosedPath);
            offsetter.Execute();
            var divMshapes = offsetter.result_mShapes;

            dividerShapes.AddRange(divMshapes);

			var csfr = new ShapeClip();

			// The source shape minus all divider polygons leaves the separate plots.
			csfr.AddShape(mShape, ClipperShapeBase.PathType.Subject);
            csfr.AddShapes(dividerShapes, ClipperShapeBase.PathType.Clip);
            csfr.Execute(ShapeClip.CutType.Diff);

            subDivShapes.AddRange(csfr.result_mShapes);

            // Returns the number of plots produced, which equals the count added to subDivShapes.
            return csfr.result_mShapes.Count;
        }
    }
}
