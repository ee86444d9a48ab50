/*
 * Tests positions and measures free space against the map border polygon, which is captured once
 * in the constructor. Non-flying samplers are also checked against terrain and obstacles found by
 * casting from the sky.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    using Math3d;

    public class NavSampler
    {
        private const int floormask = GLOBALS.LAYER_TERRAIN_BIT_MASK;
        /// <summary>
        /// Mask for layer 4 only.
        /// </summary>
        private const int tooClose = 1 << 4;

        public bool isFlying;
        public float sampleRadius;
        public float minRadius;

        List<Vector3> mapBorders;

        public NavSampler(float sampleRadius, bool isFlying, float minRadius = 1)
        {
            this.minRadius = minRadius;
            this.sampleRadius = sampleRadius;
            this.isFlying = isFlying;
            mapBorders = MapInfo.GetPath();
        }

        public bool IsLegalPosition(Vector3 pos)
        {
            if (!MapInfo.IsPointOnMap(pos)) //between borders
                return false;

            // Flying samplers skip both ground checks and only need to be inside the map.
            if (!isFlying)
            {
                if (!CustomRaycast.RaycastFromSky(pos, floormask)) //valley floor
                    return false;
                if (CustomRaycast.RaycastFromSky(pos, tooClose)) //anticlutter objects
                    return false;
            }

            return true;
        }

        public float ClearanceAround(Vector3 point)
        {
            float toBorders = float.PositiveInfinity;
            float toObstacles = float.PositiveInfinity;

            toBorders = Queries.DistancePointToPolygon(mapBorders, point);

            if (toBorders > 0) //we are safe from borders
                toBorders = 0;

            RaycastHit hitInfo;
            // Flying samplers keep toObstacles at infinity, so only the borders and minRadius
            // count.
            if (!isFlying)
                if (CustomRaycast.SpherecastFromSky(point, sampleRadius, out hitInfo, tooClose)) //anticlutter objects
                    toObstacles = WPUtils.HorizontalDistance(hitInfo.point, point);

            // Example: a border distance of -7, an obstacle 3 away and a minRadius of 1 give
            // max(min(7, 3), 1) = 3. A positive border distance was zeroed above, which yields
            // minRadius.
            return Mathf.Max(Mathf.Min(Mathf.Abs(toBorders), toObstacles), minRadius);
        }
    }
}
