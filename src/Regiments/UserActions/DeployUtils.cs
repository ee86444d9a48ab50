/*
 * Answers placement questions for a world position: whether it lies on the map, inside a
 * deployment zone that a side may use, and within 1 unit of a Land navmesh point. While
 * GameQueries.isOperation is set, a zone counts only if it belongs to the side and passes the
 * border check. Otherwise every zone counts.
 */
using UnityEngine;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// These aren't under the DeploymentUserAction class because they don't 
    /// require objects fine-grain control
    /// </summary>
    public static class DeployUtils
    {
        /// <summary>
        /// obstacle gap = squadWidth x obstacleDeployGapMod
        /// </summary>
        public const float obstacleDeployGapMod = 1.8f;


        public static bool IsValidBuildPlace(Vector3 pos, bool checkForDeploymentArea = true)
        {
            if (!MapInfo.IsPointOnMap(pos)) return false;
            // The area test always uses the default Blue side. Pass false to skip it.
            if (checkForDeploymentArea && !IsWithinDeploymentArea(pos)) return false;
            Vector3 dummyPos;
            if (!UNavMeshManager.active.TryGetPosition(pos, out dummyPos, 1f, eNavQueryType.Land)) return false;
            return true;
        }

        public static bool IsWithinDeploymentArea(Vector3 pos, eSides side = eSides.Blue)
        {
            ZoneList<DeploymentZone> zones = (ZoneManager.active).deploymentZones;
            for (int i = 0; i < zones.Count; i++)
            {
                DeploymentZone dep = zones[i];
                // The distance is XZDistTo from the zone core, and a value equal to
                // deploymentRadius still counts. The first usable zone in range returns true, and
                // an empty zone list gives false.
                if (IsValidDeploymentZone(dep, side) && pos.XZDistTo(dep.core.position) <= dep.deploymentRadius)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsValidDeploymentZone(DeploymentZone depZone, eSides side = eSides.Blue)
        {
            if (GameQueries.isOperation)
            {
                if (!depZone.core.allegiance.BelongsTo(side)) return false;
                // With checkDepth set, a zone whose warfare record is a border node is refused,
                // even for its own side.
                if (depZone.checkDepth)
                {
                    var record = WarfareGMZoneManager.active.GetRecord(depZone.core);
                    if (WarfareGMZoneManager.active.IsBorderNode(record)) return false;
                }
            }
            return true;
        }
    }
}
