/*
 * These methods place mobility obstacle arrays along a path. Points are sampled at even spacing of
 * 1.8 times the obstacle radius. Each point gets a rotation that turns the path direction 90°
 * about the vertical axis. Points where building is not allowed are skipped, and each remaining
 * point becomes one obstacle array. The MapOpenPath overload converts the path and passes it to
 * the MPath overload.
 */
using System;
using meldefen.Formations;
using System.Collections.Generic;
using meldefen.Math3d;
using meldefen.Mapping;
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.UserActions;
using UnityEngine;
using Random = UnityEngine.Random;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    public static class ObstacleMaker
    {
        public static List<MobilityObstacleArray> MakeObstacles(MapOpenPath path, eSides side, ObstacleParameters parameters)
        {
            return MakeObstacles(path.GetActualPath(), side, parameters);
        }

        public static List<MobilityObstacleArray> MakeObstacles(MPath path, eSides side, ObstacleParameters parameters)
        {
            // With a radius of 10, centres are placed every 18 units along the path.
            var obstacleCentersPositions = path.GetRegularPoints(parameters.radius * 1.8f);
            var res = new List<MobilityObstacleArray>();
            
            for (var i = 0; i < obstacleCentersPositions.Count; i++)
            {
                var isLast = i == obstacleCentersPositions.Count - 1;

                var currPos = obstacleCentersPositions[i];
                // The last point has no next point, so it looks back at the previous one. The
                // direction is reversed on the next line so it still points forward along the
                // path.
                var nextPos = isLast
                    ? obstacleCentersPositions[(i - 1) % obstacleCentersPositions.Count] // last element, to maintain rotation, router previous point
                    : obstacleCentersPositions[(i + 1) % obstacleCentersPositions.Count];

                // The 90° yaw turns the local forward axis off the path direction, so each array
                // faces across the path.
                var rot = WPUtils.LookRotation(isLast ? currPos - nextPos : nextPos - currPos) * Quaternion.Euler(0, 90, 0);
                // The transform uses the sampled position, this rotation and unit scale.
                var matrix = Matrix4x4.TRS(currPos, rot, Vector3.one);

                // check if build place valid
                if (!DeployUtils.IsValidBuildPlace(currPos))
                    continue;

                // The side and parameters are passed on to the factory for each position that
                // passes the build check.
                var obstacleArray = MobilityObstacleFactory.Construct(matrix, parameters, side);
                res.Add(obstacleArray);
            }

            return res;
        }
    }
}
