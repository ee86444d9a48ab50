using UnityEngine;
using eNav = meldefen.Regiments.Navigation.eNavMask;
using Any = meldefen.Regiments.Navigation.eNavMaskPatterns;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments.Navigation
{
    //DOC: Handles Pathfinding using step search and static analysis in case of failure
    public class UNavPathfinder : MonoBehaviour, IPathfinder
    {
        /*
         Scenarios:
            1. Some part of tank inside drivable. Draw path as usual.
            2. Entire tank outside drivable. Draw path as usual.
            3. Tank inside drivable, meaning some of the samples might fall on non drivable.
         */

        //huh so apparently its not too expensive to have a large search radius, just it cant return a sample path
        private const float searchRadius = 15f;

        /// <summary>
        /// Must be set before use. GetAreaMask throws for a type other than Land or NOE.
        /// </summary>
        eMoveNavType navType;
        public void SetNavType(eMoveNavType navType) { this.navType = navType; }

        /// <summary>
        /// Returns false and a null path if either endpoint cannot be sampled or no route exists.
        /// On success, the path is the corner list.
        /// </summary>
        public bool TryGetPath(Vector3 from, Vector3 to, out List<Vector3> path, ePathfindingMode pfMode)
        {
            NavMeshQueryFilter navFilter = GetNavMeshQueryFilter(pfMode);
            NavMeshPath navPath = new NavMeshPath();
            path = null;

            //align to height map first because step search cannot locate areas where sampmle height cannot be gotten from
            from = MapHeightQueries.GetAlignedPosition(from);
            to = MapHeightQueries.GetAlignedPosition(to);

            if (!TrySamplePositionExhaustingly(from, out NavMeshHit hit_from, navFilter)) { return false; }

            if (!TrySamplePositionExhaustingly(to, out NavMeshHit hit_to, navFilter)) { return false; }

            if (!NavMesh.CalculatePath(hit_from.position, hit_to.position, navFilter, navPath) || navPath.status != NavMeshPathStatus.PathComplete)
            {
                return false; //failure is obtained mostly when there is really no valid path.
            }

            path = navPath.corners.ToArray().ToList();
            return true;
        }

        /// <summary>
        /// Tries three steps in order. First the point clamped into play bounds, then its closest
        /// edge on any mask, then for Land the closest edge on a narrower mask. Every candidate is
        /// re-sampled with the filter, so a hit always satisfies it.
        /// </summary>
        public bool TrySamplePositionExhaustingly(Vector3 point, out NavMeshHit navHit, NavMeshQueryFilter navFilter)
        {
            //Clamp map Point to bounds
            Bounds bounds = MapInfo.GetPlayBounds();
            if (!bounds.Contains(point))
                point = bounds.ClosestPoint(point);

            //Ignore Y axis to avoid missing points due to height mismatch
            point = point._XZ();

            //Direct sample
            if (NavMesh.SamplePosition(point, out navHit, searchRadius, navFilter))
                return true;

            //Edge-based sample
            if (NavMesh.FindClosestEdge(point, out navHit, NavMeshConsts.NAVMASK_IMPASSABLE))
            {
                //Recheck pos is navigable.
                if (NavMesh.SamplePosition(navHit.position, out navHit, searchRadius, navFilter))
                    return true;
            }

            //Edge-based sample
            if (navType == eMoveNavType.Land)
                if (NavMesh.FindClosestEdge(point, out navHit, NavMeshConsts.NAVMASK_NOLAND))
                {
                    //Recheck pos is navigable.
                    if (NavMesh.SamplePosition(navHit.position, out navHit, searchRadius, navFilter))
                        return true;
                }


            //Finally, return false for fail
            return false;
        }

        /// <summary>
        /// Uses only the area mask of the current nav type, with no per-area cost overrides.
        /// </summary>
        public bool TrySamplePositionExhaustingly(Vector3 point, out NavMeshHit navHit)
        {
            return TrySamplePositionExhaustingly(point, out navHit, new NavMeshQueryFilter()
            {
                areaMask = GetAreaMask(navType)
            });
        }

        public bool TrySamplePositionExhaustingly(Vector3 point, out NavMeshHit navHit, ePathfindingMode pfMode)
        {
            NavMeshQueryFilter navFilter = GetNavMeshQueryFilter(pfMode);
            return TrySamplePositionExhaustingly(point, out navHit, navFilter);
        }

        #region helpers
        /// <summary>
        /// In TerrainAware mode, land routes cost 6x through urban and 24x through forest.
        /// Otherwise both cost the same as open ground.
        /// </summary>
        private NavMeshQueryFilter GetNavMeshQueryFilter(ePathfindingMode mode)
        {
            NavMeshQueryFilter navFilter = new NavMeshQueryFilter() { areaMask = GetAreaMask(navType) };
            switch (navType)
            {
                case eMoveNavType.Land:
                    navFilter.agentTypeID = NavMeshConsts.NAV_AGENT_TYPE; //Humanoid if Available
                    if (mode == ePathfindingMode.TerrainAware)
                    {
                        navFilter.SetAreaCost((int)eNavMask.Urban, 6);
                        navFilter.SetAreaCost((int)eNavMask.Forest, 24);
                    }
                    else
                    {
                        navFilter.SetAreaCost((int)eNavMask.Urban, 1);
                        navFilter.SetAreaCost((int)eNavMask.Forest, 1);
                    }

                    break;
                case eMoveNavType.NOE:
                    navFilter.agentTypeID = NavMeshConsts.NAV_AGENT_TYPE; //Can be used to place flying units in the future
                    break;
            }
            return navFilter;
        }

        /// <summary>
        /// Throws ArgumentException for any nav type other than Land and NOE.
        /// </summary>
        public static int GetAreaMask(eMoveNavType navType)
        {
            switch (navType)
            {
                case eMoveNavType.Land:
                    return (int)Any.Land;
                case eMoveNavType.NOE:
                    return (int)Any.Any;
                default:
                    throw new System.ArgumentException();
            }
        }
        #endregion
    }
}
