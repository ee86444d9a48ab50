using UnityEngine;

namespace meldefen.Math3d
{
    /// <summary>
    /// Point and vector projections onto lines, segments and planes. Line directions must have unit
    /// length, and plane normals must have unit length only for ProjectVectorOnPlane.
    /// </summary>
    public static class Project
    {
        /// <summary>
        /// Projects the given 3D point onto inifinite the given 3D LINE.
        /// </summary>
        /// <param name="linePoint"></param>
        /// <param name="lineVec"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector3 ProjectPointOnLine(Vector3 linePoint,
            Vector3 lineVec, Vector3 point)
        {
            //get vector from point on line to point in space
            Vector3 linePointToPoint = point - linePoint;

            // t is the distance along the line only when lineVec has unit length. Example: lineVec
            // (2,0,0) from the origin with point (1,0,0) gives t = 2 and returns (4,0,0), not
            // (1,0,0).
            float t = Vector3.Dot(linePointToPoint, lineVec);

            return linePoint + lineVec * t;
        }
        
        /// <summary>
        /// Projects the point onto the segment AB. Returns true if the projection falls between
        /// both ends, otherwise the nearest end is given and false is returned.
        /// </summary>
        public static bool TryProjectPointOnSegment(Vector3 segA, Vector3 segB, Vector3 point, out Vector3 projPoint)
        {
        	//Get the vector of the given segment
        	var segToCurrPoint = segB - segA;
        
            //Get projected point on the line through the two given points
        	Vector3 projectPointOnAB = ProjectPointOnLine(segA,
                        segToCurrPoint.normalized, point);
        
            // Code 0 means between the ends, 1 clamps to segA and 2 clamps to segB. Any other
            // value throws below. A zero-length segment normalizes to the zero vector, so the line
            // projection is segA.
            int zoneSide = Queries.PointOnWhichSideOfLineSegment(segA, segB,
                                                            projectPointOnAB);
        
            //The point is between the points
            if (zoneSide == 0)
            {
                projPoint = projectPointOnAB;
                return true;
            }
            else if (zoneSide == 1)
            {
                projPoint = segA;
                return false;
            }
            //the point is greater than the max limit
            else if (zoneSide == 2)
            {
                projPoint = segB;
                return false;
            }
            else
                throw new UnityException("Math3DException: Projection output invalid");
        }
        
        /// <summary>
        /// Given a segment AB and a point, it finds the 
        /// closest point from the given point to the segment
        /// </summary>
        public static Vector3 ProjectPointOnSegment(Vector3 segA, Vector3 segB, Vector3 point)
        {
            // The in-range flag is dropped, so a projection beyond either end comes back clamped
            // to that end.
            TryProjectPointOnSegment(segA, segB, point, out Vector3 projPoint);
            return projPoint;
        }

        /// <summary>
        /// Projects the given 3D point onto the given PLANE. Indicating the normal of the plane,
        /// a point inside it is enough.
        /// The plane has to be defined by his normal (vector pointing up), by a point in it.
        /// <para>Conclusion NOTES:</para>
        /// <para>1. The normal starts in planePoint and ends at normal.</para>
        /// <para>2. The projected point is calculated subtracting or adding the length of the normal 
        /// to the given point to project</para>
        /// </summary>
        /// <param name="planeNormal">Vector pointing up the plane</param>
        /// <param name="planePoint">Point in the plane (doesnt need to be the center)</param>
        /// <param name="point">Point to project onto the given plane</param>
        /// <returns></returns>
        public static Vector3 ProjectPointOnPlane(Vector3 planeNormal,
            Vector3 planePoint, Vector3 point)
        {
            float distFromPointToPlane = Queries.SignedDistancePlanePoint(planeNormal, planePoint, point);

            distFromPointToPlane *= -1; //To move the direction of movement to the plane (if not it goes up if the point is under the plane or viceversa)

            //Get the same normal vector with the lenght given
            Vector3 moveDistFromPlaneToPoint = 
                Modify.SetVectorLength(planeNormal, distFromPointToPlane);

            // SetVectorLength normalizes planeNormal first, so the normal's length doesn't scale
            // the move. Example: with normal (0,1,0) and point (1,3,1) at signed distance 3 above
            // the plane, the move is (0,-3,0), giving (1,0,1).
            return point + moveDistFromPlaneToPoint;
        }
        
        /// <summary>
        /// Given a vector to project and a Plane normal to project it,
        /// it returns the same vector but projected into the given plane, which means that
        /// all the magnitude of the vector related to the plane normal (vector that points
        /// up to the plane) is removed. So, given a vector facing up and a plane too, the
        /// returned projected vector will be only facing forwards.
        /// This is different from a Raycast of a vector to a plane, a this just removes
        /// the amount of the vector that is aligned to the normal of the plane. 
        /// </summary>
        /// <param name="vector">Vector to project</param>
        /// <param name="planeNormal">Normal (up direction vector) of the plane to project the vector</param>
        /// <returns></returns>
        public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
        {
            // planeNormal must have unit length. Example: normal (0,1,0) turns (2,5,1) into
            // (2,0,1), but normal (0,2,0) subtracts 20 in y and gives (2,-15,1).
            return vector - (Vector3.Dot(vector, planeNormal) * planeNormal);
        }
    }
}
