/*
 * Applies terrain and obstacle effects to a ground platoon. It registers with the obstacle manager
 * at spawn and unregisters on its own removal. Each frame it turns the obstacle value into a speed
 * modifier, and on each periodic terrain update it swaps the cover and mobility affects.
 */
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonMobilityLand : PlatoonMobility
    {
        public override void OnCustomSpawnInit()
        {
            base.OnCustomSpawnInit();
            ObstaclesManager.active.Register(platoon);
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt)) return;
            ObstaclesManager.active.Unregister(platoon);
        }

        private void Update()
        {
            if (isObstructed && platoon.mode.currentMode != ePltMode.Retreat)
            {
                movement.ObstacleSpeedMod.active = true;
                // Speed scales down with the obstacle value: 0.3 gives 0.7, and 1 or more gives 0.
                // Retreating platoons ignore obstacles.
                movement.ObstacleSpeedMod.value = Mathf.Clamp01(1f - obstacleVal);
            }
            else
            {
                movement.ObstacleSpeedMod.active = false;
            }
        }

        protected override void UpdateTerrainModifiers()
        {
            GetPlatoonwideData(position, out eMobility mob, out eCover cover);
            terrainMobility = mob;
            terrainCover = cover;

            // Disable cover-related modifiers
            modifiers.DisableAffect(eAffectType.Affect_InOpenTerrain);
            modifiers.DisableAffect(eAffectType.Affect_InForestTerrain);
            modifiers.DisableAffect(eAffectType.Affect_InUrbanTerrain);

            modifiers.DisableAffect(eAffectType.Affect_InNegCover);

            // Obstacle overlap counts as negative cover even on open ground, and negative cover
            // rules out being in cover.
            isNegCover = isAffectedByObstacle || terrainCover == eCover.Negative;
            isInCover = !isNegCover && terrainCover != eCover.None;

            // At most one cover affect is enabled, in this priority order. With a prepared trench,
            // forest and urban ground enable none of them.
            if (isNegCover)
            {
                modifiers.EnableAffect(eAffectType.Affect_InNegCover);
            }
            else if (!isInCover)
            {
                modifiers.EnableAffect(eAffectType.Affect_InOpenTerrain);
            }
            else if (terrainCover == eCover.Forest && trench.state != eTrenchState.Prepared)
            {
                modifiers.EnableAffect(eAffectType.Affect_InForestTerrain);
            }
            else if (terrainCover == eCover.Urban && trench.state != eTrenchState.Prepared)
            {
                modifiers.EnableAffect(eAffectType.Affect_InUrbanTerrain);
            }

            // Both mobility affects are cleared on each pass, and only difficult terrain enables
            // one again here.
            modifiers.DisableAffect(eAffectType.Affect_DiffTerrain);
            modifiers.DisableAffect(eAffectType.Affect_Road);

            if (terrainMobility == eMobility.Difficult)
            {
                modifiers.EnableAffect(eAffectType.Affect_DiffTerrain);
            }
        }
    }
}
