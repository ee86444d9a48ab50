using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    /// <summary>
    /// Helicopters ignore obstacles and cover, and only read terrain.
    /// </summary>
    public class PlatoonMobilityHelo : PlatoonMobility
    {
        protected override void UpdateTerrainModifiers()
        {
            GetPlatoonwideData(position, out eMobility mob, out eCover cover);
            terrainMobility = mob;
            terrainCover = cover;
        }

        /// <summary>
        /// Calls base, so the Teleported subscription and the periodic update coroutine are
        /// started, then clears obstacle and cover state.
        /// </summary>
        public override void OnCustomSpawnInit()
        {
            base.OnCustomSpawnInit();
            isObstructed = false;
            maxObstacleID = -1;
            mobility.obstacleVal = 0;
            mobility.isInActualObstacle = false;

            isNegCover = false;
            isInCover = false;
        }
    }
}
