/*
 * Builds a rectangle around the segment from start to end, with each corner offset by width along
 * the left and right perpendiculars that Queries gives for the segment direction. The four corners
 * are kept in winding order: startLeft, startRight, endRight, endLeft. GetSide pairs consecutive
 * corners, and Overlaps and IsPointInside pass this rectangle's corners to the Checks helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen {
    public class AlignedRect
    {
        public List<Vector3> points;

        public AlignedRect(Vector3 start, Vector3 end, float width)
        {
            points = new List<Vector3>();
            var norm = (end - start).normalized;
            var left = Queries.GetNormOrtoLeft(norm);
            var right = Queries.GetNormOrtoRight(norm);

            var startLeft = start + left * width;
            var startRight = start + right * width;
            var endRight = end + right * width;
            var endLeft = end + left * width;

            points.Add(startLeft);
            points.Add(startRight);
            points.Add(endRight);
            points.Add(endLeft);
        }

        public Vector3[] GetSide(int index)
        {
            if (index >= 4)
            { throw new System.Exception("Aligned rect has only 4 sides!"); }
            // The modulo makes side 3 run from endLeft back to startLeft, closing the outline.
            return new Vector3[] { points[index], points[(index + 1) % 4] };
        }

        public bool Overlaps(AlignedRect otherARect)
        {
            // Each of the other rectangle's four sides is tested against this rectangle, and the
            // first side that overlaps returns true.
            for (int i = 0; i < 4; i++)
            {
                var otherSide = otherARect.GetSide(i);
                if (Checks.SegmentOverlapsRectangle(otherSide[0], otherSide[1], points[0], points[1], points[2], points[3]))
                { return true; }
            }
            return false;
        }

        public bool IsPointInside(Vector3 point)
        {
            return Checks.IsPointInRectangle(point, points[0], points[1], points[2], points[3]);
        }
    }
}
