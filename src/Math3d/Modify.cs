using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Math3d
{
    /// <summary>
    /// Point-list and vector helpers. The InsertExtraPoints overloads and TransformPoints rewrite
    /// the caller's lists in place, while SetHeight, DistortShape and InsertPointsAlongPath build
    /// new lists. AddVectorLength scales by (length + size) / length, so (3,0,4) with size 2
    /// becomes (4.2,0,5.6), and a zero vector divides by zero.
    /// </summary>
    public static class Modify
    {
        /// <summary>
        /// Lengths the given vector by specified size.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Vector3 AddVectorLength(Vector3 vector, float size)
        {
        	//get the vector's current length.
        	float vectorLength = Vector3.Magnitude(vector);
        
        	//calculate the length modifier.
        	float lengthModifier = (vectorLength + size) / vectorLength;
        
        	//scale the vector.
        	return vector * lengthModifier;
        }
        
        
        /// <summary>
        /// Lengths the given vector by specified size.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Vector3 SetVectorLength(Vector3 vector, float size)
        {
            //normalize the vector
            Vector3 vectorNormalized = Vector3.Normalize(vector);
        
            //scale the vector
            return vectorNormalized *= size;
        }
        
        /// <summary>
        /// Returns the rotation C with A * C == B, so AddRotation(A, SubtractRotation(B, A)) gives
        /// B back. Quaternion products don't commute, so the argument order matters.
        /// </summary>
        public static Quaternion SubtractRotation (Quaternion B, Quaternion A)
        {
        	var C = Quaternion.Inverse(A) * B;
        	return C;
        }
        
        public static Quaternion AddRotation (Quaternion A, Quaternion B)
        {
        	// B is applied in A's local frame. Swapping the operands gives a different rotation in
        	// general.
        	var C = A * B;
        	return C;
        }


        /// <summary>
        /// Given a list of points, it insert extra points in between points an evenly spaced interval
        /// along the full path.
        /// !!! Attention: The original list of points passed in is removed and replaced with the given points,
        /// so chnages to the output points list wont be reflect back in the original list===
        /// </summary>
        /// <param name="path"></param>
        /// <param name="insertStep"></param>
        public static void InsertExtraPoints(List<Vector3> path, float insertStep)
        {
            // Paths with 0 or 1 point are left as they are. Otherwise the path is resampled: it
            // keeps its first and last points, and inner original vertices stay only where a
            // sample lands on them.
            if (path.Count < 2) return; //cant calculate anything with less than 2 points

            //Get the points along the original path at the specified spacing
            var newPoints = PathUtils.GetPointsAlongPath(path, insertStep);

            //Remove the original points
            path.Clear();
            //add the new points
            path.AddRange(newPoints);
        }


        /// <summary>
        /// Given a shape (list of path), it insert extra points in between points an evenly spaced interval
        /// along the full path of each segment/edge in the shape.
        /// !!! Attention: The original list of points passed in is removed and replaced with the given points,
        /// so chnages to the output points list wont be reflect back in the original list===
        /// </summary>
        /// <param name="path"></param>
        /// <param name="insertStep"></param>
        public static void InsertExtraPoints(List<List<Vector3>> shape, float insertStep)
        {
            // Each inner path is replaced in place. Inner paths with fewer than 2 points stay
            // unchanged.
            shape.ForEach(p => InsertExtraPoints(p, insertStep));
        }


        /// <summary>
        /// Given a list of points, it insert a specific number of extra points in between points an evenly spaced interval
        /// along the full path.
        /// In contrast to InsertExtraPoints, this version of this method doesn't remove the original points from the path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="insertStep"></param>
        public static List<Vector3> InsertPointsAlongPath(List<Vector3> path, int extraPointsPerEdge, bool isClosed = true)
        {
            var newPoints = new List<Vector3>();

            // A closed path gets one more edge, from the last point back to the first through the
            // modulo below. Each edge adds only its start point and the inserted points, so a
            // closed result does not repeat the first point at the end; an open one gets its last
            // point after the loop.
            var coundOfEdges = isClosed ? path.Count : path.Count - 1;
            for (int i = 0; i < coundOfEdges; i++)
            {
                var currPoint = path[i];
                var nextPoint = path[(i + 1) % path.Count];

                newPoints.Add(currPoint); //add curr point in the new path list as an orginal point

                // Example: 3 extra points give step 0.25, which places them at t = 0.25, 0.5 and
                // 0.75 of the edge. With 0 extra points the output is just the edge start points.
                var step = 1f / (extraPointsPerEdge + 1);
                //Intert N extra points with in between...
                for (int j = 0; j < extraPointsPerEdge; j++)
                {
                    var newPoint = Vector3.Lerp(currPoint, nextPoint, step * (j + 1));

                    //And add them to the path,
                    newPoints.Add(newPoint);

                }
            }
            if (!isClosed) newPoints.Add(path[path.Count - 1]);

            //return the path points with the new inserted ones
            return newPoints;
        }


        public static Vector3 SetHeight(Vector3 point, float height)
        {
            // Only y is replaced. x and z keep their values.
            return new Vector3(point.x, height, point.z);
        }
        
        
        public static List<Vector3> SetHeight(List<Vector3> points, float height)
        {
            // Builds a new list, so the input points are not modified.
            var newPoints = new List<Vector3>();
            points.ForEach(p => newPoints.Add(new Vector3(p.x, height, p.z)));
            return newPoints;
        }

        /// <summary>
        /// Returns a new shape with the same nesting and point counts, and the input lists are not
        /// modified. Each point goes through WPUtils.RandomizePosition, with the x, y and z of
        /// distortion passed as separate amounts.
        /// </summary>
        public static List<List<Vector3>> DistortShape(List<List<Vector3>> shape, Vector3 distortion)
        {
            var newShape = new List<List<Vector3>>();

            for (int i = 0; i < shape.Count; i++)
            {
                var path = new List<Vector3>();
                for (int p = 0; p < shape[i].Count; p++)
                {
                    path.Add(
                        WPUtils.RandomizePosition(shape[i][p],
                            distortion.x, distortion.y, distortion.z)
                    );
                }

                newShape.Add(path);
            }

            return newShape;
        }
        
        /// <summary>
        /// It applies the transformation matrix given into the points provided updating them one by one.
        /// </summary>
        public static void TransformPoints(List<Vector3> path, Matrix4x4 trs)
        {
            for (int i = 0; i < path.Count; i++)
            {
                // MultiplyPoint3x4 applies rotation, scale and translation but ignores the
                // projective row of the matrix. The list is overwritten element by element.
                path[i] = trs.MultiplyPoint3x4(path[i]);
            }
        }
    }
}
