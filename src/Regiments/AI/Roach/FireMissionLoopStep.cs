using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.AI.Roach
{
    // A loop step that sends one ArtilleryAttackOrder at its start, aimed at a lead position computed for the main
    // target, and cancels it if a friendly platoon is found in the engagement zone.
    public class FireMissionLoopStep : AbstractCommandLoopStep, ILoopStep
    {
        private RoachAI emittingRoach;
        private Vector3 targetPos;
        private float engagementZoneRadius;
        private MBTimer reassessTimer;
        private MBTimer leadTimer;
        private ProjectileCore projectileToUse;
        private bool enemiesInEngagementZone;

        public FireMissionLoopStep(RoachAI emittingRoach, PlatoonCore mainTarget)
        {
            this.emittingRoach = emittingRoach;
            this.reassessTimer = TimerManager.active.GetPersistentTimer(1f, "fmstep");
            // First weapon whose warhead works against artillery targets; if none does this is
            // null and the next line throws.
            this.projectileToUse = emittingRoach.platoon.weapons.weaponSystems.SelectMany(wl => wl.unitWeapons).Select(uw => uw.spawner.coreOnPrefab).FirstOrDefault(p => p.warheads.viableAgainst(eTargetType.ArtyTarget));
            // The projectile's artillery offset sets both the aim radius and the zone checked for
            // friendlies.
            this.engagementZoneRadius = projectileToUse.values.accuracyToArtyOffset;
            this.targetPos = ComputeTargetLead(mainTarget);
            // Only the first command returned by Issue is kept and watched; finishing or aborting it
            // ends the step.
            this.issuedCmd = new ArtilleryAttackOrder(emittingRoach.platoon, targetPos, false).Issue()[0];
            this.issuedCmd.FinishedExecution += OnCommandFinish;
            this.issuedCmd.AbortedExecution += OnCommandFinish;
        }

        public void OnUpdate()
        {
            // Checks once a second, and only after the lead time has passed.
            if (this.reassessTimer != null && this.reassessTimer.isDone && leadTimer.isDone)
            {
                this.reassessTimer.Reset();
                enemiesInEngagementZone = false;
                // Outright cancel if another friendly platoon is in the engagement zone, otherwise just let the
                // order carry itself out.
                IEnumerable<PlatoonCore> pltsInEngagementZone = GetPlatoonsInEngagementZone();
                foreach (var plt in pltsInEngagementZone)
                {
                    // Any friendly platoon other than the shooter in the zone ends the step at
                    // once.
                    if (plt != emittingRoach.platoon && plt.side == emittingRoach.side)
                    {
                        OnCommandFinish();
                        return;
                    }
                    else
                    {
                        enemiesInEngagementZone = true;
                    }
                }
            }
        }

        public void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Circle(targetPos, enemiesInEngagementZone ? Color.green : Color.red, engagementZoneRadius);
        }

        protected IEnumerable<PlatoonCore> GetPlatoonsInEngagementZone()
        {
            return GameQueries.GetAllPlatoons()
                .Where(plt => plt.DistanceTo(targetPos) <= engagementZoneRadius);
        }

        public override void OnAbort()
        {
            base.OnAbort();
            TimerManager.active.RemovePersistentTimer(this.reassessTimer);
            this.reassessTimer = null;
        }

        /// <summary>
        /// Aims where the target will be when rounds land. For example, 2 s aiming plus 1500 m at
        /// 300 m/s (5 s) plus 1 s gives 8 s of lead.
        /// </summary>
        protected Vector3 ComputeTargetLead(PlatoonCore target)
        {
            // timeOfFlight = aimingTime + travelDuration + splashDuration
            float aimingDuration = projectileToUse.values.aimingTime; 
            float travelDuration = target.DistanceTo(emittingRoach.position) / projectileToUse.movement.maxSpeed; 
            float sustainmentDuration = 1f; 
            float timeOfFlight = aimingDuration + travelDuration + sustainmentDuration;
            StrikeTargetingQuery strQ = new StrikeTargetingQuery(emittingRoach.side, 100f, 3);
            Vector3 targPos = strQ.GetOptimalPosition(target, engagementZoneRadius, timeOfFlight).position;
            // The friendly check in OnUpdate waits for this lead time.
            this.leadTimer = TimerManager.active.GetTimer(timeOfFlight);
            return targPos;
        }
    }
}
