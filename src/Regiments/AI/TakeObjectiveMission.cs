/*
 * Sends a swarm to capture an objective zone. The inherited hold mission gets a 50-unit point of
 * interest on the zone core, and the swarm holds there until the zone belongs to its side. While
 * active, the mission listens to the zone's contested tracker and to the swarm's final
 * destruction, only to log progress to the dev console. Both endings unsubscribe those handlers
 * before the base reset, and completion then sends the capture message through
 * MobDefGMZoneManager.
 */
using System;
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.AI
{
    public partial class TakeObjectiveMission : HoldMission, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get => "TakeObjective"; }

        public ObjectiveZone objZone { get; protected set; }

        /// <summary>
        /// objZone.core is read in the base-constructor call, before objZone itself is stored.
        /// </summary>
        public TakeObjectiveMission(ObjectiveZone objZone) : base(new PointOfInterest(objZone.core.position, 50f))
        {
            this.objZone = objZone;
        }

        public override void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            objZone.core.isContested.OnEntityLeave += ContestedZoneLeftHandler;
            objZone.core.isContested.OnEntityEnter += ContestedZoneEnteredHandler;
            objZone.core.isContested.OnEntityDie += ContestedZoneEntityDiedHandler;
            // This is rebroadcast only while the console context is AIMissions, showing
            // invites.Count and invites.totalDamage as they stand at this moment.
            if (ConsoleContextManager.active.ContextIs(eContext.AIMissions))
                DevConsole.active.RebroadcastLastMessage($"Objective Mission {objZone.core.Name} has begun; O.in: {objZone.core.invites.Count}. I.d: {objZone.core.invites.totalDamage}");
            // Subscribed here and removed again in both OnCompletion and OnAbort, so the handler
            // does not outlive the mission.
            taskedSwarm.OnSwarmFinalDestroyed += SwarmDestroyedHandler;
            SetBehaviours();
        }

        public override void OnCompletion()
        {
            // Handlers are detached before base.OnCompletion raises OnMissionFinished, so no zone
            // event reaches a mission whose swarm has been released.
            objZone.core.isContested.OnEntityLeave -= ContestedZoneLeftHandler;
            objZone.core.isContested.OnEntityEnter -= ContestedZoneEnteredHandler;
            objZone.core.isContested.OnEntityDie -= ContestedZoneEntityDiedHandler;
            taskedSwarm.OnSwarmFinalDestroyed -= SwarmDestroyedHandler;
            base.OnCompletion();
            // Sent after the base cleanup, so listeners to OnMissionFinished have already run by
            // this point.
            MobDefGMZoneManager.MessageAttDefObjZoneCapture(taskedSwarm.skitter, objZone.core);
        }

        public override void OnAbort()
        {
            objZone.core.isContested.OnEntityLeave -= ContestedZoneLeftHandler;
            objZone.core.isContested.OnEntityEnter -= ContestedZoneEnteredHandler;
            objZone.core.isContested.OnEntityDie -= ContestedZoneEntityDiedHandler;
            taskedSwarm.OnSwarmFinalDestroyed -= SwarmDestroyedHandler;
            base.OnAbort();
        }

        public override bool isCompleted
        {
            get
            {
                if (wasAborted)
                    return true;
                if (zone.IsNull())
                    return true;
                // Ownership alone ends capture here; unlike HoldObjectiveMission, no leader
                // distance is checked.
                return (objZone.core.allegiance.BelongsTo(taskedSwarm.skitter.side) == true);
            }
        }

        protected void ContestedZoneLeftHandler(ISpatialEntity entity, float totalDamage)
        {
            // Only own-side roaches get a per-roach log line; the console rebroadcast below runs
            // for any entity.
            if (entity is RoachAI roach)
            {
                if (roach.skitter.side == taskedSwarm.skitter.side)
                {
                    MessageRoachAtObjzone(roach, "Left");
                }
            }

            if (ConsoleContextManager.active.ContextIs(eContext.AIMissions))
                DevConsole.active.RebroadcastLastMessage($"Objective Mission {objZone.core.Name} got roach leaving; O.in: {objZone.core.invites.Count}. I.d: {objZone.core.invites.totalDamage}");
        }

        protected void ContestedZoneEnteredHandler(ISpatialEntity entity, float totalDamage)
        {
            if (entity is RoachAI roach)
            {
                if (roach.skitter.side == taskedSwarm.skitter.side)
                {
                    MessageRoachAtObjzone(roach, "Entered");
                }
            }

            if (ConsoleContextManager.active.ContextIs(eContext.AIMissions))
                DevConsole.active.RebroadcastLastMessage($"Objective Mission {objZone.core.Name} got roach entering; O.in: {objZone.core.invites.Count}. I.d: {objZone.core.invites.totalDamage}");
        }

        protected void ContestedZoneEntityDiedHandler(ISpatialEntity entity, float totalDamage)
        {
            // Deaths are only rebroadcast, never logged per roach.
            if (ConsoleContextManager.active.ContextIs(eContext.AIMissions))
                DevConsole.active.RebroadcastLastMessage($"Objective Mission {objZone.core.Name} got roach DEAD; O.in: {objZone.core.invites.Count}. I.d: {objZone.core.invites.totalDamage}");
        }

        protected void SwarmDestroyedHandler(SwarmAI swarm)
        {
            SwarmDestroyedMessageAtObjzone(swarm);
        }

        protected void MessageRoachAtObjzone(RoachAI roach, string dir)
        {
            // dir is lowercased, so "Left" prints as "has left".
            DevConsole.active.Log($"{roach.skitter.side}'s {roach.platoon.Title} has {dir.ToLower()} {objZone.core.Name}");
        }

        protected void SwarmDestroyedMessageAtObjzone(SwarmAI swarm)
        {
            DevConsole.active.Log($"{swarm.skitter.side}'s Recon Platoon has destroyed");
        }
    }
}
