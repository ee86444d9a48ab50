/*
 * Makes an event card that spawns a Red battle group under the Red mobile-force AI. It marks the
 * spawned platoons with a target label and can slow them. Each Blue kill of one of their units
 * grants operation points. A per-frame check orders the survivors to retreat once their unit count
 * or the remaining countdown time drops to a threshold, and after that the tracking stops.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/EnemyBG")]
    public class EnemyBGEventCardParameters : SpawnPlatoonsEventCardParametersBase
    {
        public GameObject pltLabelTargetPrefab;
        public float OPsPerUnit = 2f;
        public float retreatWhenTimeLeft = 60f;
        /// <summary>
        /// The retreat trigger is inclusive: with three platoons of 2 units each, 6 units left is
        /// already enough.
        /// </summary>
        public int retreatWhenUnitCount = 6;
        public bool spawnSlowed = true;

        /// <summary>
        /// This list is filled by SpawnRoach and read by the kill handler and the retreat check.
        /// </summary>
        protected List<PlatoonCore> trackedPlts;

        public override void Apply()
        {
            base.Apply();

            // The list is created before Spawn because SpawnRoach adds each spawned platoon to it.
            trackedPlts = new List<PlatoonCore>();

            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
            MBUpdateManager.active.Subscribe(OnUpdate);

            Spawn();
        }

        protected override void OnPhaseFinish()
        {
            base.OnPhaseFinish();

            MBUpdateManager.active.Unsubscribe(OnUpdate);
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }

        /// <summary>
        /// Removals that come without death data are ignored. Kills count only for units whose
        /// platoon is tracked; each such kill adds OPsPerUnit, which is 2 by default, to the kill
        /// gain.
        /// </summary>
        protected void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
        {
            if (uded == null)
                return;

            if (!trackedPlts.Contains(unit.platoon))
                return;

            WarfareExtraGainsManager.active.totalOPKillGain += OPsPerUnit;
        }

        /// <summary>
        /// Runs every frame through MBUpdateManager. Destroyed and already retreating platoons are
        /// left out before their units are summed. If nothing was tracked, the sum is 0 and the
        /// retreat branch runs at once with an empty order.
        /// </summary>
        protected void OnUpdate()
        {
            var alivePlts = trackedPlts.Where(plt => NullChecks.isNotNull(plt) && !plt.isRetreating).ToList();
            int unitCount = alivePlts.Sum(p => p.unitCount);

            // The time check assumes the countdown module; displayTime is the remaining time in
            // seconds.
            var level = GameController.active.timeModule as CountdownTimeModule;
            var timeLeft = level.displayTime;
            if (unitCount <= retreatWhenUnitCount || timeLeft <= retreatWhenTimeLeft)
            {
                var order = new RetreatOrder(alivePlts);
                order.Issue();

                // After the retreat order, clearing the list and dropping both subscriptions makes
                // this a one-shot. Later kills no longer grant points.
                trackedPlts.Clear();
                MBUpdateManager.active.Unsubscribe(OnUpdate);
                PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
            }
        }

        public override bool IsValid(PhaseSaveState phaseSave, List<EventCardParametersBase> cardHand)
        {
            return phaseSave.stageSave.zoneSave.nodeRecords.Exists(r => r.allegiance == eSides.Red && r.isSpawn);
        }

        public override bool IsValidIngame()
        {
            return WarfareInitNexus.active.zoneManager.redSpawnNodes.Exists(r => r.core.allegiance.BelongsTo(eSides.Red));
        }

        protected override List<SpawnZone> GetSpawns()
        {
            return WarfareInitNexus.active.zoneManager.redSpawnNodes.Select(sn => sn.node.GetComponentInChildren<SpawnZone>()).ToList();
        }

        protected override SkitterAI SelectSkitter()
        {
            return WarfareInitNexus.active.wfCmdrs.redMobForce;
        }

        /// <summary>
        /// This is the mirror of the allies card: a random Blue node at depth 0 if one exists,
        /// otherwise the shallowest Red node.
        /// </summary>
        protected override NodeZone GetTargetNode()
        {
            NodeZone randomTarget = null;
            var ccns = WarfareInitNexus.active.zoneManager.GetAICappableNodes();

            if (ccns.Exists(n => n.currentSide == eSides.Blue && n.depth == 0))
                randomTarget = ccns.Where(n => n.currentSide == eSides.Blue && n.depth == 0).GetRandom();
            else
                randomTarget = ccns.Where(n => n.currentSide == eSides.Red).MinBy(n => n.depth);

            return randomTarget;
        }

        /// <summary>
        /// Each spawned platoon is tracked, gets the target label under its platoon label, and gets
        /// a PlatoonDontSaveModule component. When spawnSlowed is set, it also gets the 80% slow
        /// affect.
        /// </summary>
        protected override RoachAI SpawnRoach(SkitterAI skitter, Vector3 position, PlatoonParameters pltParams)
        {
            var roach = base.SpawnRoach(skitter, position, pltParams);

            trackedPlts.Add(roach.platoon);

            WPUtils.Instantiate(pltLabelTargetPrefab, roach.platoon.pltLabel.transform, false);
            roach.platoon.gameObject.AddComponent<PlatoonDontSaveModule>();

            if (spawnSlowed)
                roach.platoon.modifiers.EnableAffect(eAffectType.Affect_Slow80);

            return roach;
        }
    }
}
