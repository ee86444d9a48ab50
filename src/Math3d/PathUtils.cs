using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Math3d
{
    /// <summary>
    /// Polyline helpers. GetLength and the along-path lookups never include a closing edge.
    /// GetDistanceToPath, GetClosestPoint and BreakUpSegments can wrap to the first point.
    /// </summary>
    public static class PathUtils
    {
        public static void CheckValidity(MPath path)
        {
            // StreamlinePath, BreakUpSegments and the twin builders call this first, so an invalid
            // path throws before any of their points are read.
            if (!path.isValid) throw new UnityException(
                $"{nameof(MPath)} Exception: Source path invalid");
        }

        /// <summary>
        /// Transforms the given set of input points with the given TRS matrix and returns a
        /// new list of points.
        /// </summary>
        public static List<Vector3> TransformPath(IList<Vector3> path, Matrix4x4 trs)
        {
            var transformedPath = new List<Vector3>();
            for (int i = 0; i < path.Count; i++)
            {
                transformedPath.Add(trs.MultiplyPoint3x4(path[i]));
            }

            return transformedPath;
        }
        
        /// <summary>
        /// Given a list of points, it gets a point along the full path giving a percenage
        /// of the full path, where 0 is the first point (as a extreme) and 1 is the last
        /// point.
        /// <returns></returns>
        public static Vector3 GetPointAlongPathByPercent(this IList<Vector3> path, float percent)
        {
            // percent is not clamped, and 1 or more returns the last point. Example: a path 20
            // long with percent 0.25 gives the point 5 units in.
            var length = GetLength(path);
            var offset = length * percent;

            return GetPointAlongPath(path, offset);
        }
        
        
        /// <summary>
        /// Given a list of points, it gets a point along the full path giving an offset
        /// from the beginning of the path. This is an offset, not an accumulative value,
        /// so the offset loses it influence after each segment walked is the current segment
        /// is not ending before the offset distanced specified.
        /// <returns></returns>
        public static Vector3 GetPointAlongPath(this IList<Vector3> path, float offset)
        {
            // Offsets at or past the total length return the last point, so the walk below only
            // has to handle offsets shorter than the path. An empty path reaches Last() here and
            // throws.
            if (GetLength(path) <= offset)
            {
                return path.Last();
            }
            
            for (int i = 0; i < path.Count-1; i++)
            {
                var dist = Vector3.Distance(path[i], path[i+1]);
                // With >=, an offset that lands exactly on a vertex resolves on the segment that
                // ends there. A zero offset returns the first point.
                if (dist >= offset)
                {
                    return Vector3.MoveTowards(path[i], path[i+1], offset);
                }

                // offset becomes the distance still to walk. Example: segments of 3 and 4 with
                // offset 5 skip the first segment, leave 2, and return the point 2 units along the
                // second.
                offset -= dist;
            }

            // Reached when offset is NaN, or when float rounding lets the remainder outlast the
            // segments despite the length check.
            throw new UnityException("GetPointAlongPath exception");
        }
        
        /// <summary>
        /// Given a list of points, it gets a point along the full path giving an offset
        /// from the beginning of the path. This is an offset, not an accumulative value,
        /// so the offset loses it influence after each segment walked is the current segment
        /// is not ending before the offset distanced specified.
        /// It works inversed
        /// <returns></returns>
        public static Vector3 GetPointAlongPath_Invert(IList<Vector3> path, float offset)
        {
            // Offsets at or past the total length stop at the first point, where the walk ends.
            if (GetLength(path) <= offset)
            {
                return path.First();
            }
            
            // Walks from the last point back toward the first, so offset is measured from the end
            // of the path.
            for (int i = path.Count-1; i >= 1; i--)
            {
                var dist = Vector3.Distance(path[i], path[i-1]);
                if (dist >= offset)
                {
                    return Vector3.MoveTowards(path[i], path[i-1], offset);
                }

                offset -= dist;
            }

            throw new UnityException("GetPointAlongPath exception");
        }
        
        /// <summary>
        /// Given a set of points that conform a path (which means, a set of segments), it 
        /// walks the full path getting a long sub points at the specified step. With this
        /// just inserting points in the middle isn't not enough to adapt the given path if
        /// it is curvy.
        /// </summary>
        public static List<Vector3> GetPointsAlongPath(Vector3 segA, Vector3 segB, float step)
        {
            // Treats the segment as a two-point path, so the result starts at segA, ends at segB
            // and is spaced by step.
            return GetPointsAlongPath(new List<Vector3>() { segA, segB }, step);
        }

        /// <summary>
        /// Given a set of points that conform a path (which means, a set of segments), it 
        /// walks the full path getting a long sub points at the specified step. With this
        /// just inserting points in the middle isn't not enough to adapt the given path if
        /// it is curvy.
        /// </summary>
        public static List<Vector3> GetPointsAlongPath(this IList<Vector3> path, float step)
        {
            // InsertExtraPoints checks the count before calling, so it never reaches this throw.
            if (path.Count < 2) throw new Exception("Supplied path contains less than 2 points");

            var newPoints = new List<Vector3>();

            var offset = 0f;
            // One sample per step plus the start, with the last sample clamped onto the final
            // point. Example: length 10 with step 3 gives 5 samples at 0, 3, 6, 9 and 10, and
            // length 9 gives 4 samples ending exactly at 9. The final spacing can be shorter than
            // step.
            var iterCount = 1 + Mathf.CeilToInt(GetLength(path) / step);
            for (int p = 0; p < iterCount; p++)
            {
                newPoints.Add(GetPointAlongPath(path, offset));
                offset += step;
            }

            return newPoints;
        }
        
        
        /// <summary>
        /// Given a list of points, it gets a set of random points along the full path given.
        /// The amount of points to get is calculated from the full path length and the unitsPerPoint given,
        /// with this the kind of density of points given is easy to set.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="unitsPerPoint">How many units has to be traveled before get a point</param>
        /// <returns></returns>
        public static List<Vector3> GetRandomPointsAlongPath(List<Vector3> path, float unitsPerPoint)
        {
            // Floored, so a path shorter than unitsPerPoint gets no points. Example: length 10 at
            // 3 units per point gives 3 points.
            var pointCount = Mathf.FloorToInt(GetLength(path) / unitsPerPoint);
            return GetRandomPointsAlongPath(path, pointCount);
        }

        /// <summary>
        /// Given a list of points, it gets a set of random points along the full path given
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pointCount">The amount of random points</param>
        /// <returns></returns>
        public static List<Vector3> GetRandomPointsAlongPath(List<Vector3> path, int pointCount)
        {
            var length = GetLength(path);
            var points = new List<Vector3>();

            for (int i = 0; i < pointCount; i++)
            {
                // Unity's float Random.Range includes both ends, so a sample can be the last
                // point. Points come out in random order, not sorted along the path.
                points.Add(GetPointAlongPath(path, UnityEngine.Random.Range(0, length)));
            }

            return points;
        }

        /// <summary>
        /// Given a list of points that can conform a path, it calculates the total length of the
        /// path walking it part by part, from the begginning to the end. This is usefull to know
        /// how long is a given path.
        /// </summary>
        /// <returns></returns>
        public static float GetLength(IList<Vector3> path)
        {
            // Fewer than 2 points give 0. Only consecutive pairs are summed, so the closing edge
            // of a loop is never counted.
            var length = 0f;
            for (int i = 1; i < path.Count; i++)
            {
                length += Vector3.Distance(path[i-1], path[i]);
            }

            return length;
        }

        /// <summary>
        /// Given a specific path (set of points that conform a "polyline"), it calculates the
        /// shortest distance from a specified 3D point function caller to the given path.
        /// </summary>
        /// <returns></returns>
        public static float GetDistanceToPath(Vector3 refPoint, IList<Vector3> path, bool isLooped = true)
        {
            // Only looped paths can have their sign flipped, and the flip happens when the in-path
            // test passes. Open paths never get the flip.
            var isInPath = isLooped? Checks.IsPointInPathXZ(path, refPoint) : false;

            var minDistance = float.PositiveInfinity;

            // Looped paths also test the closing edge through the modulo. An open path with fewer
            // than 2 points tests no edge and returns positive infinity.
            var iterCount = isLooped ? path.Count : path.Count-1;
            for (int i = 0; i < iterCount; i++)
            {
                var dist = Queries.DistancePointToLineSegment(path[i], path[(i+1) % path.Count], refPoint);
                if (dist < minDistance) minDistance = dist;
            }

            return isInPath? -minDistance : minDistance;
        }

        /// <summary>
        /// Given a closed 2D polyline path (a set of 3D segments that draw a polygon), and a give
        /// 3D point in space, it calculs the closet point in this polyline to the given 3D point.
        /// The height of both points (the given 3D point and the closet-to-point founded inside the
        /// polygon path) is ignored, so the distance calculus is done projecting the point to test
        /// to the base plane of the input poyline polygon.
        /// </summary>
        /// <param name="refPoint">The point in space to calculus the closest point to</param>
        /// <param name="path">The polyline path to find the closest point</param>
        /// <returns></returns>
        public static Vector3 GetClosestPoint(Vector3 refPoint, MPath path)
        {
            return GetClosestPoint(refPoint, path.points, path.isClosed);
        }

        /// <summary>
        /// Given a closed 2D polyline path (a set of 3D segments that draw a polygon), and a give
        /// 3D point in space, it calculs the closet point in this polyline to the given 3D point.
        /// The height of both points (the given 3D point and the closet-to-point founded inside the
        /// polygon path) is ignored, so the distance calculus is done projecting the point to test
        /// to the base plane of the input poyline polygon.
        /// </summary>
        /// <param name="refPoint">The point in space to calculus the closest point to</param>
        /// <param name="path">The polyline path to find the closest point</param>
        /// <returns></returns>
        public static Vector3 GetClosestPoint(this Vector3 refPoint, IList<Vector3> path, bool isLooped = true)
        {
            var hasFound = false;
            var minDistance = float.PositiveInfinity;
            var closestPoint = new Vector3();

            var iterCount = isLooped? path.Count : path.Count-1;
            for (int i = 0; i < iterCount; i++)
            {
                Vector3 pointA = path[i];
                Vector3 pointB = path[(i + 1) % path.Count];
                // A point lying on an edge within 0.001 is returned unchanged, which ends the
                // search early.
                if (Queries.IsPointOnSegment(pointA, pointB,
                    refPoint, 0.001f))
                {
                    return refPoint;
                }

                var projPoint = Queries.ProjectPointOnSegment(
                    path[i], path[(i + 1) % path.Count],
                    refPoint);

                var dist = Vector3.Distance(projPoint, refPoint);
                // The strict comparison keeps the earliest edge when two edges give the same
                // distance.
                if (dist < minDistance)
                {
                    minDistance = dist;
                    closestPoint = projPoint;
                    hasFound = true;
                }
            }

            // Thrown when no edge was tested, as with an empty path or an open one-point path, or
            // when no distance came out below infinity.
            if (!hasFound)
            {
                throw new UnityException("Path Exception:  Failed to find closest point");
            }

            return closestPoint;
        }

        /// <summary>
        /// Given a set of points that conform a path (segmens), it a the number of points on
        /// the path is too high in relation to the segments length, it reduces the number of
        /// segments balacing the angle in each one. Optimiizes a path to have a more even 
        /// angles and segment lengthm, and to have less points.
        /// </summary>
        /// <param name="points">Points of the path</param>
        /// <param name="isClosed">Is the path closed</param>
        /// <param name="maxAngleDiff">Max angle between segment</param>
        /// <param name="maxSegLength">Max distance between points</param>
        /// <returns></returns>
        public static MPath StreamlinePath(List<Vector3> points, bool isClosed, float maxAngleDiff,
            float maxSegLength)
        {
            // isClosed only feeds the MPath built here. With 3 or more points the result is
            // rebuilt as an open path.
            var mPath = new MPath(points, isClosed);

            return StreamlinePath(mPath, maxAngleDiff, maxSegLength);
        }

        /// <summary>
        /// If the lenght of each segment is large, it breaks them down by getting a long
        /// the sub points of the segments at a giving step.
        /// !!! Beaware that this step value is the threshold where the path will be divied, but it
        /// doesnt guarantee the maximum length of segments, more of them doesnt mean less of them
        /// </summary>
        /// <param name="points">Points of the path</param>
        /// <param name="isClosed">Is the path closed</param>
        /// <param name="maxAngleDiff">Max angle between segment</param>
        /// <param name="maxSegLength">Max distance between points</param>
        /// <returns></returns>
        public static MPath BreakUpSegments(List<Vector3> points, bool isClosed, float maxSegmentLength)
        {
            // isClosed is forwarded into the MPath. The result is always an open MPath.
            var mPath = new MPath(points, isClosed);

            return BreakUpSegments(mPath, maxSegmentLength);
        }

        /// <summary>
        /// Given a list of paths (how each overlapping path is added in the source project folder fa√ßade)
        /// which means on list of list of points that conforms the year joined paths, it generates new paths
        /// that draws an outline from (parallel) the primary paths.
        /// !!! This will only work if there are only continous overlapping paths, there is no way to make
        /// outlines of diferents paths not connected.
        /// </summary>
        /// <param name="sourcePaths"></param>
        /// <param name="twinOffset"></param>
        /// <param name="leftPaths"></param>
        /// <param name="rightPaths"></param>
        public static void GetTwinPaths(List<MPath> sourcePaths, float twinOffset,
            out List<MPath> leftPaths, out List<MPath> rightPaths)
        {
            // The output lists stay index-aligned with sourcePaths: entry i on each side comes
            // from source path i.
            leftPaths = new List<MPath>();
            rightPaths = new List<MPath>();

            foreach (var mpath in sourcePaths)
            {
                MakeTwinPath(mpath, twinOffset, out MPath leftPath, out MPath rightPath);
                leftPaths.Add(leftPath);
                rightPaths.Add(rightPath);
            }
        }

        /// <summary>
        /// Given a source path, generates a new path that is a "streamlined" version of it
        /// calculating first the sub positions
        /// </summary>
        /// <param name="twinOffset"></param>
        /// <param name="leftPaths"></param>
        /// <param name="rightPaths"></param>
        public static MPath MakeStreamlinedPath(MPath mPath, float maxAngleDiff, float segLength, float catMullSlicesPerMeter = 0.2f)
        {
            // The slice count grows with length. Example: a 50-unit path at 0.2 slices per meter
            // gives 10 slices, and CeilToInt keeps any positive length at 1 slice or more.
            var slices = Mathf.CeilToInt(mPath.length * catMullSlicesPerMeter);

            var pathPoints = new MPath(Interpolate.NewCatmullRom(mPath.points, slices, false).ToList(), false);

            // Thinning uses twice segLength as its distance limit. BreakUpSegments then re-spaces
            // the kept points at segLength, so output edges are no longer than segLength, apart
            // from float rounding.
            var streamlinePath = StreamlinePath(pathPoints, maxAngleDiff, segLength * 2);

            var path = BreakUpSegments(streamlinePath, segLength);

            return path;
        }
        
        /// <summary>
        /// Given a source path, it generates two other paths at the left and the right
        /// of it.
        /// </summary>
        public static void MakeTwinPath(MPath path, float offset, out MPath leftTwin,
            out MPath rightTwin)
        {
            CheckValidity(path);

            MakeTwinPoints(path, offset, out List<Vector3> leftTwinPoints, out List<Vector3> rightTwinPoints);
            // Twins are always open, even when the source path is closed.
            leftTwin = new MPath(leftTwinPoints, false);
            rightTwin = new MPath(rightTwinPoints, false);
        }
        
        public static void MakeTwinPoints(MPath path, float offset, out List<Vector3> twinAPoints,
            out List<Vector3> twinBPoints)
        {
            CheckValidity(path);

            // These are copies, so the source points are not moved. points[1] is read below, so
            // the path needs at least two points.
            twinAPoints = new List<Vector3>(path.points);
            twinBPoints = new List<Vector3>(path.points);

            var segment = path.points[1] - path.points[0]; //first segment
            for (int i = 0; i < path.Count; i++)
            {
                //take the last segment from the list to make the twins when is the last point
                if (i != path.Count - 1)
                {
                    // Each point is offset perpendicular to its outgoing segment. The last point
                    // keeps the previous segment, so it uses its incoming one, and a closed path's
                    // closing edge is not used.
                    segment = path.points[i + 1] - path.points[i];
                }

                var segmentUpLeft = Queries.GetNormOrtoLeft(segment);
                var segmentUpRight = Queries.GetNormOrtoRight(segment);

                twinAPoints[i] += segmentUpLeft * offset;
                twinBPoints[i] += segmentUpRight * offset;
            }
        }
        
        /// <summary>
        /// Given a set of points that conform a path (segmens), it a the number of points on
        /// the path is too high in relation to the segments length, it reduces the number of
        /// segments balacing the angle in each one. Optimiizes a path to have a more even 
        /// angles and segment lengthm, and to have less points.
        /// </summary>
        /// <param name="points">Points of the path</param>
        /// <param name="isClosed">Is the path closed</param>
        /// <param name="maxAngleDiff">Max angle between segment</param>
        /// <param name="maxSegLength">Max distance between points</param>
        /// <returns></returns>
        public static MPath StreamlinePath(MPath path, float maxAngleDiff,
            float maxSegLength)
        {
            CheckValidity(path);

            List<Vector3> newPoints = new List<Vector3>();

            // With fewer than 3 points the same instance comes back, not a copy, and it keeps its
            // closure.
            if (path.Count < 3)
            {
                return path;
            }

            newPoints.Add(path.First);

            Vector3 lastAddedPoint = path.points[0];
            // The reference direction only changes when a point is kept. Gentle turns therefore
            // add up until their total since the last kept point reaches maxAngleDiff.
            Vector3 lastSegment = (path.points[1] - path.points[0]).normalized;

            // Every point between the first and the last is weighed, open path or closed.
            for (int i = 1; i < path.Count - 1; i++)
            {
                Vector3 currPoint = path.points[i];
                Vector3 currSegment = (path.points[i + 1] - currPoint).normalized;

                // Vector3.Angle works in degrees. Example: with maxAngleDiff 30 and a 10-degree
                // turn at every vertex, every third vertex is kept. A long straight run is still
                // split once the distance from the last kept point reaches maxSegLength.
                if (Vector3.Angle(lastSegment, currSegment) >= maxAngleDiff ||
                    lastAddedPoint.DistTo(currPoint) >= maxSegLength)
                {
                    // A turn
                    newPoints.Add(currPoint);

                    lastSegment = currSegment;
                    lastAddedPoint = currPoint;
                }
            }

            // The first and last points are always kept, whatever the thresholds.
            newPoints.Add(path.Last);

            // The result is open even when the source path was closed.
            return new MPath(newPoints, false);
        }

        /// <summary>
        /// If the lenght of each segment is large, it breaks them down by getting a long
        /// the sub points of the segments at a giving step.
        /// !!! Beaware that this step value is the threshold where the path will be divied, but it
        /// doesnt guarantee the maximum length of segments, more of them doesnt mean less of them
        /// </summary>
        /// <param name="points">Points of the path</param>
        /// <param name="isClosed">Is the path closed</param>
        /// <param name="maxAngleDiff">Max angle between segment</param>
        /// <param name="maxSegLength">Max distance between points</param>
        /// <returns></returns>
        public static MPath BreakUpSegments(this MPath path, float maxSegmentLength)
        {
            CheckValidity(path);

            var newPointList = new List<Vector3>();
            newPointList.Add(path.First);

            var iterCount = path.IterCount;
            for (int i = 0; i < iterCount; i++)
            {
                var currPoint = path.points[i];
                // The modulo wraps to the first point when IterCount includes a closing edge. That
                // edge then becomes explicit points of the open result.
                var nextPoint = path.points[(i + 1) % path.Count];

                // Each edge is sampled from its own start, so the spacing restarts at every
                // original vertex. Example: a 5-unit edge with maxSegmentLength 2 yields 0, 2, 4
                // and 5.
                var newPoints = GetPointsAlongPath(currPoint, nextPoint, maxSegmentLength);
                // Drops the edge start, which is already in the list as the first point or as the
                // previous edge's end.
                newPoints.RemoveAt(0);  //remove the first point retuned by the method (its added already)
                newPointList.AddRange(newPoints);
            }

            return new MPath(newPointList, false);
        }
    }
}
