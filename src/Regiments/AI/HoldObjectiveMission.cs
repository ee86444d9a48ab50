/*
 * Keeps a swarm on an objective zone. ApplyTo swaps in a 10-unit point of interest on the zone
 * core and skips the inherited contested-zone subscriptions and logging. On completion, the
 * inherited cleanup and capture message run first, then every roach is switched to static defence.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.AI
{
    public class HoldObjectiveMission : TakeObjectiveMission, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get => "HoldObjective"; }

        public HoldObjectiveMission(ObjectiveZone objZone) : base(objZone)
        {
        }

        public override void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            POI = new PointOfInterest(objZone.core.position, 10f);
            SetBehaviours();
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            foreach (var roach in taskedSwarm.roachLister.roaches)
            {
                // This is set after base.OnCompletion because the base resets every roach's
                // behaviour; reversing the order would wipe the static defence.
                var beh = RoachBehaviourFactory.StaticDefBehaviour(roach, true, true);
                roach.logic.SetBehaviour(beh);
            }
        }

        public override bool isCompleted
        {
            get
            {
                if (wasAborted)
                    return true;
                if (zone.IsNull())
                    return true;
                RoachAI roach = taskedSwarm.roachLister.leaderRoach;
                // Completion needs ownership plus a non-null leader within 50 of the core. For
                // example, an owned zone with the leader at 60 is not yet complete.
                return (objZone.core.allegiance.BelongsTo(taskedSwarm.skitter.side) && roach.isNotNull() &&
                    objZone.core.queries.GetDistanceTo(roach.position) <= 50);
            }
        }
    }
}
