/*
 * Shared engine for the roach combat loops: while the swarm reports at least one relevant threat,
 * a persistent reconsider timer calls the subclass's ReconsiderActions on start and on each tick,
 * marking the swarm in combat each time. The loop completes as soon as no relevant threat remains,
 * checked on ticks and on every update. Subclasses must assign reconsiderTimer before OnStart,
 * since OnStart subscribes to it and OnDestroy removes it from the TimerManager.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public abstract class RoachCombatLoopBase : RoachLoopBase
    {
        protected MBTimer reconsiderTimer;
        protected SwarmThreatReport currentThreat;
        protected Vector3 maneuverPos;
        /// <summary>
        /// Created on the first start and reused on later starts.
        /// </summary>
        protected GroupDestinationMaker destMaker;

        protected abstract void ReconsiderActions();

        public virtual bool IsSuitable()
        {
            if (swarm == null)
                return false;

            for (int i = 0; i < swarm.threats.reports.Count; i++)
            {
                if (IsThreatRelevant(swarm.threats.reports[i]))
                    return true;
            }

            return false;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;

            if (destMaker == null)
            {
                destMaker = new GroupDestinationMaker();
            }

            swarm.SetCombatActive();
            reconsiderTimer.TimerElapsed += OnReconsiderTimerElapsed;
            reconsiderTimer.Start();
            // Runs the first pass at once rather than after the first timer interval.
            OnReconsiderTimerElapsed();
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            reconsiderTimer.TimerElapsed -= OnReconsiderTimerElapsed;
            reconsiderTimer.Stop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            reconsiderTimer.TimerElapsed -= OnReconsiderTimerElapsed;
            TimerManager.active.RemovePersistentTimer(reconsiderTimer);
            reconsiderTimer = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }
        }

        protected virtual void OnReconsiderTimerElapsed()
        {
            reconsiderTimer.Reset();
            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            swarm.SetCombatActive();
            ReconsiderActions();
        }

        /// <summary>
        /// Picks the relevant threat whose platoon is nearest on the horizontal plane.
        /// </summary>
        protected virtual SwarmThreatReport GetRelevantThreat()
        {
            return swarm.threats.reports
                .Where(r => IsThreatRelevant(r))
                .MinBy(r => r.threatPlatoon.positionXZ.DistTo(platoon.positionXZ));
        }

        /// <summary>
        /// By default a threat passes when the weapons are viable against it; passing true checks
        /// IsUsableVsTarget instead of IsViableVsTarget.
        /// </summary>
        protected virtual bool IsThreatRelevant(SwarmThreatReport threat, bool considerUsability = false)
        {
            if (!threat.isValid)
                return false;
            if (threat.Rating < 0.33f)
                return false;
            if (considerUsability)
            {
                if (!platoon.weaponQueries.IsUsableVsTarget(threat.threatPlatoon))
                    return false;
            }
            else
            {
                if (!platoon.weaponQueries.IsViableVsTarget(threat.threatPlatoon))
                    return false;
            }

            // The in-combat range applies when the swarm is in combat or this platoon is under
            // fire. For example, a range of 400 with a GetObjProxMod of 1.5 admits threats up to
            // 600 times RANGE_MOD away.
            float range = (swarm.isInCombat || roach.platoon.status.underFireStatus.isActive)
                ? swarm.inCombatAggroRange
                : swarm.calmAggroRange;
            range *= swarm.GetObjProxMod();
            if (threat.threatPlatoon.DistanceTo(platoon.position) > range * GLOBALOVERRIDES.RANGE_MOD)
                return false;

            return true;
        }

        /// <summary>
        /// Lays out destinations for every roach platoon in the swarm around the threat, with the
        /// formation turned from the swarm's center of mass toward the threat, and returns this
        /// platoon's slot.
        /// </summary>
        protected virtual Vector3 GetManeuverPos(SwarmThreatReport threat)
        {
            Vector3 blobCenter = swarm.centerOfMass;
            Vector3 targetCenter = threat.threatPlatoon.position;
            float formWidth = swarm.formations.formWidth;
            var rot = WPUtils.LookRotation((threat.threatPlatoon.position - blobCenter).normalized);
            List<PltDestination> destinations =
                destMaker.GetDestinations(swarm.roachLister.platoons, targetCenter, rot,
                    formWidth);
            PltDestination destination = destinations.Find(d => d.plt == platoon);
            return destination.point;
        }
    }
}
