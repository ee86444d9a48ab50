/*
 * Makes an event card that spawns Blue platoons under the Blue mobile-force AI. It sends them at a
 * front-line Red node if one exists, and otherwise at the shallowest Blue node.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/AlliesCard")]
    public class AlliesEventCardParameters : SpawnPlatoonsEventCardParametersBase
    {
        public override void Apply()
        {
            // base.Apply runs before Spawn, so the base card setup is done before any platoon
            // appears.
            base.Apply();
            Spawn();
        }

        /// <summary>
        /// Checks the saved zone state before the phase loads. The card is valid only if some node
        /// record is a Blue spawn.
        /// </summary>
        public override bool IsValid(PhaseSaveState phaseSave, List<EventCardParametersBase> cardHand)
        {
            return phaseSave.stageSave.zoneSave.nodeRecords.Exists(r => r.allegiance == eSides.Blue && r.isSpawn);
        }

        /// <summary>
        /// Checks the live game instead, requiring at least one Blue spawn node still held by Blue.
        /// </summary>
        public override bool IsValidIngame()
        {
            return WarfareInitNexus.active.zoneManager.blueSpawnNodes.Exists(r => r.core.allegiance.BelongsTo(eSides.Blue));
        }

        protected override List<SpawnZone> GetSpawns()
        {
            return WarfareInitNexus.active.zoneManager.blueSpawnNodes.Select(sn => sn.node.GetComponentInChildren<SpawnZone>()).ToList();
        }

        protected override SkitterAI SelectSkitter()
        {
            return WarfareInitNexus.active.wfCmdrs.blueMobForce;
        }

        /// <summary>
        /// Picks a random AI-cappable Red node at depth 0. If there is none, it picks the Blue node
        /// with the smallest depth. If neither list has a node, the result is whatever MinBy gives
        /// on an empty sequence.
        /// </summary>
        protected override NodeZone GetTargetNode()
        {
            NodeZone randomTarget = null;
            var ccns = WarfareInitNexus.active.zoneManager.GetAICappableNodes();

            if (ccns.Exists(n => n.currentSide == eSides.Red && n.depth == 0))
                randomTarget = ccns.Where(n => n.currentSide == eSides.Red && n.depth == 0).GetRandom();
            else
                randomTarget = ccns.Where(n => n.currentSide == eSides.Blue).MinBy(n => n.depth);

            return randomTarget;
        }
    }
}
