/*
 * Static path helpers for swarms: they snap points onto the navigation mesh and build routes from
 * a swarm's centre of mass to a target, either bowed to a random side or straight, then align them
 * to the mesh.
 */
using meldefen.Math3d;
using meldefen.Regiments.Navigation;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public static class SwarmPathfinding
    {
        public static PointOfInterest POIForPoint(Vector3 point, eNavQueryType queryType = eNavQueryType.Land)
        {
            // Looks within 600 units for a mesh point and throws if none exists; the returned
            // point of interest gets radius 10.
            if (!UNavMeshManager.active.TryGetPosition(point, out var p, 600f, queryType))
            {
                throw new Exception("Failed to get NavMesh-aligned point");
            }
            return new PointOfInterest(p, 10f);
        }

        public static List<PointOfInterest> MakePOIsForPath(List<Vector3> path)
        {
            List<PointOfInterest> pois = new();
            foreach (var p in path)
            {
                var poi = POIForPoint(p, eNavQueryType.Land);
                pois.Add(poi);
            }
            return pois;
        }

        public static List<Vector3> ConstructDeformedPathTo(SwarmAI swarm, Vector3 pos, float minDeform01 = 0, float maxDeform01 = 0.33f, eNavQueryType queryType = eNavQueryType.PreferOpen)
        {
            Vector3 start = swarm.centerOfMass;
            Vector3 end = pos;
            float distance = Vector3.Distance(start, end);
            bool left = UnityEngine.Random.value > 0.5f;
            // The bow is a random fraction of the straight distance capped at 600: 1000 units at
            // 0.2 gives 200, and 5000 units at 0.2 gives 600.
            float deform = Mathf.Min(600f, UnityEngine.Random.Range(minDeform01, maxDeform01) * distance);
            List<Vector3> points = Construct.DeformedPath(start, end, deform, left);
            // The alignment radius grows with the bow so that bent points can still reach the
            // mesh.
            points = UNavMeshManager.active.AlignPath(points, deform + 600, queryType);
            return points;
        }
        public static List<Vector3> ConstructPathToZone(SwarmAI swarm, Vector3 pos, eNavQueryType queryType = eNavQueryType.PreferOpen)
        {
            Vector3 start = swarm.centerOfMass;
            Vector3 end = pos;
            var points = PathUtils.GetPointsAlongPath(start, end, 200);
            points = UNavMeshManager.active.AlignPath(points, 600, queryType);
            return points;
        }
    }
}
