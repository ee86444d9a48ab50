using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Math3d
{
	public static class Checks
	{
		/// <summary>
		/// A sign of zero counts as left, because Mathf.Sign returns 1 for zero, so points on the
		/// line return true.
		/// </summary>
		public static bool IsPointOnleftSideOfLine_XZ(Vector3 a, Vector3 b, Vector3 point)
		{
			//For each line, you can use the following function: 

			//position = sign ((Bx - Ax) * (Y - Ay) - (By - Ay) * (X - Ax)) 

			//where A and B are two points which define the line and X and Y define the point to test 
			//(all points have a Z value of 0 in this case, so I replaced the variables with the x and y for proper syntax). 
			//If the result is -1, then the point is to the right of the line. 
			//If the result is 1, it's to the left. If the result is 0, it's on the line.
			return Mathf.Sign(((b.x - a.x) * (point.z - a.z) - (b.z - a.z) * (point.x - a.x))) >= 0;
		}

		public static bool SegmentOverlapsBounds(Vector3 linePoint1, Vector3 linePoint2, Bounds bounds)
		{
			return SegmentOverlapsRectangle(linePoint1, linePoint2, bounds.leftBottomXZ(), bounds.leftTopXZ(), bounds.rightTopXZ(), bounds.rightBottomXZ());
		}

		/// <summary>
		/// Arguments are points that link the rectangle segments "in order".
		/// Hence they are named a,b,c,d rather than vertices that make up the rectangle, like bottom left and top right -- simply due to ordering.
		/// </summary>
		public static bool SegmentOverlapsRectangle(Vector3 linePoint1, Vector3 linePoint2, Vector3 rectA, Vector3 rectB, Vector3 rectC, Vector3 rectD)
		{
			// The corner arguments are passed reordered as A, C, B, D.
			if (IsPointInRectangle(linePoint1, rectA, rectC, rectB, rectD)) return true;
			if (IsPointInRectangle(linePoint2, rectA, rectC, rectB, rectD)) return true;
			if (SegmentIntersectsRectangle(linePoint1, linePoint2, rectA, rectC, rectB, rectD)) return true;
			return false;
		}

		/// <summary>
		/// Only a crossing of one of the four sides counts; a segment fully inside is caught by the
		/// point tests.
		/// </summary>
		public static bool SegmentIntersectsRectangle(Vector3 linePoint1, Vector3 linePoint2, Vector3 rectA, Vector3 rectB, Vector3 rectC, Vector3 rectD)
		{
			if (Intersections.AreLineSegmentsCrossing(linePoint1, linePoint2, rectA, rectB)) return true;
			if (Intersections.AreLineSegmentsCrossing(linePoint1, linePoint2, rectB, rectC)) return true;
			if (Intersections.AreLineSegmentsCrossing(linePoint1, linePoint2, rectC, rectD)) return true;
			if (Intersections.AreLineSegmentsCrossing(linePoint1, linePoint2, rectD, rectA)) return true;

			return false;
		}

		/// <summary>
		/// Assumes that the points which makes up the rectangle are given in order,
		/// that is a-b-c-d, or b-c-d-a, or c-d-a-b, or d-a-b-c; each pair forming one side.
		/// </summary>
		public static bool IsPointInRectangle(Vector3 point, Vector3 rectA, Vector3 rectC, Vector3 rectB, Vector3 rectD)
		{

			Vector3 AC = rectC - rectA;
			// Shortening AC by half its length puts rect_center at the midpoint of the diagonal.
			float distSubtract = -(AC.magnitude / 2);

			AC = Modify.AddVectorLength(AC, distSubtract);
			Vector3 rect_center = rectA + AC;

			Vector3 AB = rectB - rectA;
			float ab_length = AB.magnitude / 2;

			Vector3 AD = rectD - rectA;
			float ad_length = AD.magnitude / 2;

			//check if the projection is lies within bounds
			AB = Project.ProjectPointOnLine(rect_center, AB.normalized, point) - point;
			float distX = AB.magnitude;
			AD = Project.ProjectPointOnLine(rect_center, AD.normalized, point) - point;
			float distY = AD.magnitude;

			// Distance from the AB axis is compared with half of AD, and the reverse, as the
			// variable names cross over.
			return distY <= ab_length && distX <= ad_length;
		}

		/// <summary>
		/// Check if a point is positioned on a segment.
		/// Assumes that the point is within the line of that segment.
		/// No length checks, it is mainly for XZ purposes.
		/// </summary>
		public static bool IsPointOnSegment(Vector3 point, MSegment segment)
		{
			// Exact float equality, so only points whose distances sum exactly to the length pass.
			return point.XZDistTo(segment.start) + point.XZDistTo(segment.end) == segment.start.XZDistTo(segment.end);
		}

		/// <summary>
		/// XZ polygon finder.
		/// </summary>
		public static bool IsPointInPathXZ(this IList<Vector3> polygon, Vector3 testPoint)
		{
			bool result = false;
			int j = polygon.Count - 1;
			for (int i = 0; i < polygon.Count; i++)
			{
				// A half-open rule on Z counts each vertex shared by two edges only once.
				if (polygon[i].z < testPoint.z && polygon[j].z >= testPoint.z
				|| polygon[j].z < testPoint.z && polygon[i].z >= testPoint.z)
				{
					// The division cannot be by zero, because the condition above ensures the two
					// z values differ.
					if (polygon[i].x + (testPoint.z - polygon[i].z) / (polygon[j].z - polygon[i].z) * (polygon[j].x - polygon[i].x) < testPoint.x)
					{
						result = !result;
					}
				}
				j = i;
			}
			return result;
		}

		public static bool IsPointInPath(MPath polygon, Vector3 testPoint)
		{
			return IsPointInPathXZ(polygon.points, testPoint);
		}

		/// <summary>
		/// Even-odd rule for checking if an external point is inside given shape defined with XZ vertices.
		/// </summary>
		public static bool IsPointInShape_EvenOdd(List<List<Vector3>> shape, Vector3 point)
		{
			int crossings = 0;
			var bounds = Queries.GetBounds(shape);

			if (point.x < bounds.min.x) return false;
			if (point.z < bounds.min.z) return false;

			// The ray runs in +X from the point, one shape width long, which reaches past the
			// right edge from any point not left of the bounds.
			var i0 = new Vector3(point.x, 0, point.z);
			var i1 = new Vector3(point.x + bounds.size.x, 0, point.z);
			for (int p = 0; p < shape.Count; p++)
			{
				// Contours with fewer than three points are skipped.
				if (shape[p].Count >= 3)
				{
					for (int v = 0; v < shape[p].Count; v++)
					{
						var v0 = shape[p][v];
						var v1 = shape[p][(v + 1) % shape[p].Count];
						Vector3 intersection;
						if (Intersections.SegmentSegmentIntersection(v0, v1, i0, i1, out intersection)) crossings++;
					}
				}
			}
			return crossings % 2 != 0;

		}

	}
}
