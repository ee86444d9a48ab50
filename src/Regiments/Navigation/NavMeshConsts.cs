/*
 * Holds the NavMesh agent type index, the area tag indices, and bit masks built from those tags
 * for area mask queries.
 */
using UnityEngine;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Navigation
{
    public static class NavMeshConsts
    {
        // The index for the Military agent type.
        public const int NAV_AGENT_TYPE = 0;

        /// <summary>
        /// Indices of the NavMesh tags.
        /// </summary>
        public const int NAVTAG_TERRAIN_IMPASSABLE = 18;
        public const int NAVTAG_TERRAIN_OPEN = 7;
        public const int NAVTAG_TERRAIN_DIFFICULT = 6;
        public const int NAVTAG_TERRAIN_OBSTACLE = 8;
        public const int NAVTAG_TERRAIN_NOLAND = 9;
        public const int NAVTAG_TERRAIN_ROAD = 10;

        /// <summary>
        /// Each mask shifts 1 left by its tag index; for example, road tag 10 gives 1 &lt;&lt; 10 =
        /// 1024.
        /// </summary>
        public const int NAVMASK_IMPASSABLE = 1 << NAVTAG_TERRAIN_IMPASSABLE;
        public const int NAVMASK_DIFF = 1 << NAVTAG_TERRAIN_DIFFICULT;
        public const int NAVMASK_NOLAND = 1 << NAVTAG_TERRAIN_NOLAND;
        public const int NAVMASK_OBSTACLE = 1 << NAVTAG_TERRAIN_OBSTACLE;
        public const int NAVMASK_ROAD = 1 << NAVTAG_TERRAIN_ROAD;
        public const int NAVMASK_OPEN = 1 << NAVTAG_TERRAIN_OPEN;
        /// <summary>
        /// Land covers open, road, difficult and obstacle areas: 128 | 1024 | 64 | 256 = 1472;
        /// impassable and no-land bits are left out.
        /// </summary>
        public const int NAVMASK_LAND = NAVMASK_OPEN | NAVMASK_ROAD | NAVMASK_DIFF | NAVMASK_OBSTACLE;
        /// <summary>
        /// Helo adds the no-land bit (512) to the land mask, giving 1984.
        /// </summary>
        public const int NAVMASK_HELO = NAVMASK_NOLAND | NAVMASK_LAND;
    }
}
