/*
 * Holds the zone's outline and answers spatial questions about it. The outline is kept in local
 * space and set through SetShape. World copies, bounds, centre and an inner point grid are rebuilt
 * whenever the core is enabled or moved, and then LocalPathChanged tells the visuals to redraw.
 * Each query converts the incoming world point into local space, so results follow the zone's
 * transform.
 */
using System;
using meldefen.Math3d;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.Zones
{
    /// <summary>
    /// Zone shape + spatial queries.
    /// </summary>
    public class ZoneQueries : ZoneInfrastructureBase
    {
        public List<Vector3> pathLocal { get; protected set; }

        public List<Vector3> pathWorld { get; protected set; }

        public List<Vector3> pathLocalXZ { get; protected set; }

        public List<Vector3> pathWorldXZ { get; protected set; }

        public Bounds boundsWorld { get; protected set; }

        public Vector3 centerWorld { get; protected set; }

        public event Action LocalPathChanged;

        public List<Vector3> regularPoints { get; protected set; }

        #region Init

        private void Awake()
        {
            // These rebuilds read pathLocal, so SetShape must run before the core raises
            // ZoneEnabled or ZoneMoved.
            core.ZoneEnabled += () => RecachePaths(false);
            core.ZoneMoved += () => RecachePaths(false);
        }

        private void OnDestroy()
        {
            LocalPathChanged = null;
        }

        public void SetShape(eZoneShape zoneShape, float size)
        {
            switch (zoneShape)
            {
                case eZoneShape.Rect:
                    SetLocalPath(Construct.MakeRectangle(Vector3.zero, size, size));
                    break;
                case eZoneShape.RectRot:
                    var squarePath = new MPath(Construct.MakeRectangle(Vector3.zero, size, size));
                    // The same rectangle, turned 45 degrees about the vertical axis.
                    squarePath = squarePath.GetTransformedPath(Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 45f, 0f),
                        Vector3.one));
                    SetLocalPath(squarePath.points);
                    break;
                case eZoneShape.Circular:
                    SetLocalPath(Construct.MakeCircleXZ(Vector3.zero, size, 120));
                    break;
            }
        }

        private void SetLocalPath(List<Vector3> path)
        {
            pathLocal = path;
            // The XZ copy is made here, as this class changes the local outline only through this
            // method.
            pathLocalXZ = pathLocal.Select(p => p._XZ()).ToList();
            RecachePaths(false);
        }

        public void RecachePaths(bool fast = true)
        {
            #region Path Caching

            pathWorld = pathLocal.Select(p => toWorld(p)).ToList();
            // The points are flattened after transforming, so the zone's rotation and scale are
            // applied first.
            pathWorldXZ = pathLocal.Select(p => toWorld(p)._XZ()).ToList();
            boundsWorld = Construct.MakeBoundsForPath(pathWorld);
            centerWorld = pathWorld.GetCenterOfMass();
            // Grid nodes 10 units apart cover the bounds, and only those inside the flat outline
            // are kept. These points feed GetRandomPointInsideZone.
            regularPoints = new RegularGrid(boundsWorld, 10f, 10f).GetNodesFlat();
            regularPoints = Filter.FilterPoints(regularPoints, pathWorldXZ, Filter.eFiltrationType.KeepIn);

            #endregion

            // Raised last so handlers read the fresh caches.
            LocalPathChanged?.Invoke();
        }

        #endregion

        #region Queries

        /// <summary>
        /// Find nearest point on zone line.
        /// </summary>
        public Vector3 GetClosestPoint(Vector3 refPoint)
        {
            // The search runs in local space against pathLocal, and the result is mapped back to
            // world space.
            refPoint = toLocal(refPoint);
            return toWorld(refPoint.GetClosestPoint(pathLocal));
        }

        public float GetDistanceTo(Vector3 refPoint)
        {
            refPoint = toLocal(refPoint);
            return Queries.DistancePointToPolygon(pathLocalXZ, refPoint);
        }

        public Vector3 GetRandomPointInsideZone()
        {
            return regularPoints.GetRandom();
        }

        public bool IsInside(Vector3 refPoint)
        {
            refPoint = toLocal(refPoint);
            return Checks.IsPointInPathXZ(pathLocal, refPoint);
        }

        /// <summary>
        /// Transform world point into local Zone space.
        /// </summary>
        private Vector3 toLocal(Vector3 point)
        {
            // MultiplyPoint3x4 applies position, rotation and scale without a projective divide.
            return transform.worldToLocalMatrix.MultiplyPoint3x4(point);
        }

        /// <summary>
        /// Transform local Zone space into world point.
        /// </summary>
        private Vector3 toWorld(Vector3 point)
        {
            return transform.localToWorldMatrix.MultiplyPoint3x4(point);
        }

        #endregion

        #region Debug

        private void OnDrawGizmos()
        {
            Visualizer.basics().Points(regularPoints, Color.cyan, 3f);
        }

        #endregion
    }
}
