/*
 * A warfare-mode preparation barrage that fires after a delay randomized once in Awake. It drops
 * one tactical aid, started instantly, near the centre of a random node zone. The zone must belong
 * to the side opposite the event's side and its depth must pass depthRange.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
    
    public class WFPrepBarrageScriptEvent : SingleCmdrScriptEventBase {
        public TacAidParametersBase tacAid;
        public FloatRange randomDelay = new FloatRange(0, 10);
        public FloatRange dispersion = new FloatRange(50, 150);
        public IntRange depthRange = new IntRange(0, 1);
        public bool hideTarget = false;

        protected override void Awake() {
            base.Awake();
            // Adds randomDelay's random value plus 0.1 to the configured delay, so each instance
            // gets its own delay.
            delay = delay + randomDelay.randomValue + 0.1f;
        }

        protected override void ExecuteScriptPayload() {
            List<NodeZone> availRecons = GameModes.WarfareInitNexus.active.zoneManager.allNodeZones.Where(n => IsValidNode(n)).ToList();
            // With no eligible node, no barrage is fired.
            if (availRecons.Count == 0) return;

            NodeZone target = availRecons.GetRandom();

            // The impact point is offset around the zone centre, with dispersion's floor and ceil
            // passed as the circular bounds.
            AbstractTacAidController tacAidInst = tacAid.SpawnTacAid(target.core.queries.centerWorld.RandomizeCircular(dispersion.floor, dispersion.ceil), commander);
            tacAidInst.doInstant = true;
            tacAidInst.hideTarget = hideTarget;
            tacAidInst.StartTacAid();
        }

        

        private bool IsValidNode(NodeZone node) {
            eSides checkedSide = DiplomacyUtils.GetOppositeSide(side);
            if (!node.core.allegiance.BelongsTo(checkedSide)) return false;
            if (!depthRange.Contains(node.depth)) return false;
            
            return true;
        }


    }
}
