/*
 * Tracks progress along a path of at least two points. UpdateWalker projects the position onto the
 * first segment and drops leading points while that segment has less than reqDistance left past
 * the projection. It then moves the first point onto the projection, so the path starts where the
 * walker is. Later lookups measure along this trimmed path.
 */
namespace meldefen.Regiments
{
    using System.Collections.Generic;
    using Math3d;
    using System;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Constructed for each path during base movement. Keeps track of person's position relative to path, 
    /// so it can be accounted for when mover is calculating next point to deviate to.
    /// </summary>
    public class PathWalker
    {
        public List<Vector3> path;
        public float reqDistance;

        public bool isFinished
        {
            get { return path.Count <= 1; }
        }

        public PathWalker(List<Vector3> path, float reqDistance)
        {
            this.reqDistance = reqDistance;
            if (path.Count < 2)
            {
                throw new Exception("Unviable path supplied to PathTraverser");
            }
            // Stores a new list of points passed through _XZ, so trimming leaves the caller's list
            // unchanged.
            this.path = new List<Vector3>();
            for (int i = 0; i < path.Count; i++)
            {
                this.path.Add(path[i]._XZ());
            }
        }

        public void UpdateWalker(Vector3 newPosition)
        {
            Vector3 p_current = newPosition._XZ();

            Vector3 a, b, closestPoint;
            while (true)
            {
                if (isFinished)
                {
                    // Once one point remains, the loop stops without moving that point onto the
                    // projection.
                    return;
                }

                a = path[0]._XZ();
                b = path[1]._XZ();

                float segmentDist = a.HorizontalDistance(b);
                closestPoint = Project.ProjectPointOnSegment(a, b, p_current);
                Vector3 dirToClosestPoint = closestPoint - a;
                // This is the length left on the segment past the projection. A 10-unit segment
                // projected 8 from a leaves 2, so a is dropped when reqDistance is 3.
                float projectedDist = Mathf.Max(segmentDist - dirToClosestPoint.magnitude, 0);
                if (projectedDist < reqDistance)
                {
                    path.RemoveAt(0);
                    continue;
                }
                break;
            }

            path[0] = closestPoint;
        }

        public void DrawGizmos(Color color)
        {
            if (path == null || path.Count < 1)
            {
                return;
            }
            Visualizer.basics(eVisType.Gizmo).Path(path, color, false);
        }

        public Vector3 GetPointAlongPath(float length)
        {
            // A single remaining point is the end of the path.
            if (path.Count == 1)
            {
                return path[0];
            }
            return PathUtils.GetPointAlongPath(path, length)._XZ();
        }

        public float GetRemainingLength()
        {
            return PathUtils.GetLength(path);
        }
    }
}
