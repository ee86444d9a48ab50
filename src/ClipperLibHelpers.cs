/*
 * Wraps ShapeClip and ShapeOffset in one-call static helpers. Each helper builds a fresh operator,
 * feeds it subject and clip geometry, runs Execute and returns the resulting MShape list, so no
 * state carries between calls. The path-based and shape-based overloads of intersection, union,
 * xor and difference differ only in how their input is added. The file also offers hole detection
 * by winding, union of a shape list with itself, and absolute area in world units.
 */
using System.Collections.Generic;
using UnityEngine;
using ClipperLib;

namespace meldefen {

	public static class ClipperLibHelpers {

		public static bool IsHole(List<Vector3> path) {
			return IsHole(ClipperLibConversion.UPathToCPath(path));
		}


		public static bool IsHole(List<IntPoint> path) {
			// Clipper.Orientation is true for a non-negative signed area, so a hole is any path
			// with negative winding in the Clipper X/Y (Unity x/z) plane.
			return !Clipper.Orientation(path);
		}


		public static List<MShape> PathToShape(List<Vector3> path) {
			var shapes = new List<MShape>();
			shapes.Add(new MShape(path));
			return shapes;
		}


		//-----------------------------------------
		// clip methods
		//


		public static List<MShape> ClipIntersection(List<Vector3> subjPolygon, List<Vector3> clipPolygon, bool subjIsClosed = true) {
			// ShapeClip.AddPath reverses negatively wound paths, so both polygons count as filled
			// outlines even if a hole-wound path is passed. The subject may be open, while the
			// clip path here is always added as closed.
			var c = new ShapeClip();
			c.AddPath(subjPolygon, ClipperShapeBase.PathType.Subject, subjIsClosed);
			c.AddPath(clipPolygon, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Intersect);
			return c.result_mShapes;
		}


		public static List<MShape> ClipUnion(List<Vector3> subjPolygon, List<Vector3> clipPolygon, bool subjIsClosed = true) {
			var c = new ShapeClip();
			c.AddPath(subjPolygon, ClipperShapeBase.PathType.Subject, subjIsClosed);
			c.AddPath(clipPolygon, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Union);
			return c.result_mShapes;
		}


		public static List<MShape> ClipXor(List<Vector3> subjPolygon, List<Vector3> clipPolygon, bool subjIsClosed = true) {
			var c = new ShapeClip();
			c.AddPath(subjPolygon, ClipperShapeBase.PathType.Subject, subjIsClosed);
			c.AddPath(clipPolygon, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Xor);
			return c.result_mShapes;
		}


		public static List<MShape> ClipDifference(List<Vector3> subjPolygon, List<Vector3> clipPolygon, bool subjIsClosed = true) {
			var c = new ShapeClip();
			c.AddPath(subjPolygon, ClipperShapeBase.PathType.Subject, subjIsClosed);
			c.AddPath(clipPolygon, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Diff);
			return c.result_mShapes;
		}


		public static List<MShape> ClipIntersection(List<MShape> subjects, List<MShape> clips) {
			var c = new ShapeClip();
			// AddShapes adds boundaries with positive winding and holes with negative winding, so
			// under positive fill the holes are cut out of each shape before the operation.
			c.AddShapes(subjects, ClipperShapeBase.PathType.Subject);
			c.AddShapes(clips, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Intersect);
			return c.result_mShapes;
		}


		public static List<MShape> ClipUnion(List<MShape> subjects, List<MShape> clips) {
			var c = new ShapeClip();
			c.AddShapes(subjects, ClipperShapeBase.PathType.Subject);
			c.AddShapes(clips, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Union);
			return c.result_mShapes;
		}


		public static List<MShape> ClipXor(List<MShape> subjects, List<MShape> clips) {
			var c = new ShapeClip();
			c.AddShapes(subjects, ClipperShapeBase.PathType.Subject);
			c.AddShapes(clips, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Xor);
			return c.result_mShapes;
		}


		public static List<MShape> ClipDifference(List<MShape> subjects, List<MShape> clips) {
			var c = new ShapeClip();
			c.AddShapes(subjects, ClipperShapeBase.PathType.Subject);
			c.AddShapes(clips, ClipperShapeBase.PathType.Clip);
			c.Execute(ShapeClip.CutType.Diff);
			return c.result_mShapes;
		}


		//-----------------------------------------
		// offset methods
		//
		public static List<MShape> Offset(List<Vector3> subjects, float value, ShapeOffset.eAddType pathType = ShapeOffset.eAddType.ClosedPath) {
			// The default ClosedPath mode offsets the path as a closed line, a band along its
			// edges, rather than as a filled polygon. Pass Poly to grow or shrink the enclosed
			// area.
			ShapeOffset c = new ShapeOffset(value);
			c.AddPath(subjects, pathType);
			c.Execute();
			return c.result_mShapes;
		}

		public static List<MShape> Offset(MPath subject, float value, ShapeOffset.eAddType pathType = ShapeOffset.eAddType.ClosedPath) {
			var c = new ShapeOffset(value);
			c.AddPath(subject, pathType);
			c.Execute();
			return c.result_mShapes;
		}


		public static List<MShape> Offset(List<MPath> subjects, float value, ShapeOffset.eAddType pathType = ShapeOffset.eAddType.ClosedPath) {
			ShapeOffset c = new ShapeOffset(value);
			c.AddPaths(subjects, pathType);
			c.Execute();
			return c.result_mShapes;
		}


		public static List<MShape> Offset(this List<MShape> subjects, float value) {
			// Shapes are offset as filled polygons, so a positive value moves boundaries outward
			// and holes inward.
			ShapeOffset c = new ShapeOffset(value);
			c.AddShapes(subjects);
			c.Execute();
			return c.result_mShapes;
		}


		//-----------------------------------------
		// mergers
		//
		public static List<MShape> UnifyShapes(this List<MShape> subjects) {
			// With only subject paths and a union, overlapping shapes in the list merge into
			// single results.
			ShapeClip c = new ShapeClip();
			c.AddShapes(subjects, ClipperShapeBase.PathType.Subject);
			c.Execute(ShapeClip.CutType.Union);
			return c.result_mShapes;
		}


		//-----------------------------------------
		// areas
		//
		public static float GetSurfaceArea(this List<List<Vector3>> subjects) {

			float area = 0;
			// Each path contributes its absolute area, so winding never changes the sign of a
			// term.
			subjects.ForEach(s => area += GetSurfaceArea(s));
			return area;
		}

		public static float GetSurfaceArea(this List<Vector3> path) {
			double area = Clipper.Area(ClipperLibConversion.UPathToCPath(path));
			// Clipper.Area is in scaled units squared, so it is divided by the scale twice. A 1 by
			// 1 square becomes 10000 by 10000, area 100000000, which gives 1.
			return (float)(System.Math.Abs(area) / ClipperLibConversion.CL_INT_CONST / ClipperLibConversion.CL_INT_CONST);
		}
	}
}
