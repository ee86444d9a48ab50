/*
 * At Start, registers a zone-of-control obstacle of radius 60 around the platoon with
 * ObstaclesManager. Helicopters are skipped, as is everything when DISABLE_ZOC is set. The
 * obstacle is unregistered when this platoon is removed, and a gizmo circle shows its radius.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonZOC : PlatoonBaseClass
    {
        ZOCObstacle zocObstacle;

        const float zocRadius = 60;

        private void Start()
        {
            if (!platoon.parameters.isHelicopter && !GLOBALOVERRIDES.DISABLE_ZOC)
            {
                zocObstacle = new ZOCObstacle(platoon, zocRadius);
                ObstaclesManager.active.Register(zocObstacle);
            }
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt)) return;

            // No obstacle exists for skipped platoons, so the null check avoids unregistering
            // nothing.
            if (zocObstacle != null) ObstaclesManager.active.Unregister(zocObstacle);
        }

        private void OnDrawGizmos()
        {
            if (zocObstacle == null) return;

            Visualizer.primitives(eVisType.Gizmo).Circle(this.positionXZ, Color.magenta, zocObstacle.radius);
        }
    }
}
