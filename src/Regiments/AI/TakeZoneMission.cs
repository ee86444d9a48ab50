/*
 * Sends a swarm to seize a zone core by holding a 10-unit point of interest there. ApplyTo
 * announces the assault through MobDefGMZoneManager only after behaviours are set.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.AI
{
    public class TakeZoneMission : HoldMission, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get => "TakeZone"; }

        public ZoneCore zone { get; protected set; }

        public TakeZoneMission(ZoneCore zone) : base (new PointOfInterest(zone.position, 10f))
        {
            this.zone = zone;
        }

        public override void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            SetBehaviours();
            MobDefGMZoneManager.MessageAttDefEvacZoneAssault(this.zone, taskedSwarm.skitter);
        }

        public override bool isCompleted
        {
            // The mission ends on abort or once the zone belongs to the swarm's side; a null
            // skitter keeps it running.
            get => (wasAborted == true) || (taskedSwarm.skitter != null && zone.allegiance.BelongsTo(taskedSwarm.skitter.side));
        }
    }
}
