/*
 * Builds and spends a counter-attack budget for the defending side in an attack game. Power grows
 * every minute from an income that changes with game time. It also jumps the first time attackers
 * take each objective, and both gains are scaled by difficulty and attacker-count multipliers.
 * Each capture and each minute rolls a chance that rises as power nears a time-dependent limit. A
 * launch spawns a group through AtkSwarmSpawner, assigns veterancy, deducts the budget used and
 * raises CounterAttackStarted. Setup must run before scene post-setup, since the coroutines read
 * nexus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class AtkCounterAttackManager : SceneBehaviour {
        static SceneSingletonAccessor<AtkCounterAttackManager> ia = new SceneSingletonAccessor<AtkCounterAttackManager>();
        public static AtkCounterAttackManager active => ia.instance;

        public event Action<int> CounterAttackStarted;

        List<ObjZoneRecord> objRecords;

        AtkInitNexus nexus;
        private eSides defendingSide;
        private float caPower;

        private AtkSwarmSpawner spawner;
        private VeterancyAssigner vetAssigner;

        /// <summary>
        /// Both values come from parameters through Lerp at GameController.active.gameTimeT, so
        /// they change as the game progresses.
        /// </summary>
        public float currentCAPowerLimit => nexus.parameters.caPowerLimit.Lerp(GameController.active.gameTimeT);
        public float currentCAIncome => nexus.parameters.caPowerPerMinute.Lerp(GameController.active.gameTimeT);
        
        //DifEnemiest/AttackerMod
        private float difMod;
        private float atkMod;


        public void Setup(AtkInitNexus nexus, AI.Skitter.SkitterAI skitter, SpawnList spawnList) {
            this.nexus = nexus;
            this.difMod = nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty);
            this.atkMod = nexus.parameters.GetAttackersMult(nexus.gmSetup.attackerCount);
            this.vetAssigner = new VeterancyAssigner(nexus.parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));

            this.spawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.defSpawns, spawnList, nexus.parameters.counterAtkSpawnLimits);

            defendingSide = nexus.gmSetup.defender;
            objRecords = new List<ObjZoneRecord>();
            nexus.zoneManager.objectives.ForEach(o => { objRecords.Add(new ObjZoneRecord(o)); });

            // Each objective gets one record, so the first-capture bonus is granted at most once
            // per zone.
            objRecords.ForEach(or => { or.obj.ZoneCapturedEvent += ZoneCapturedHandler; });
        }

        protected override void OnScenePostSetUp() {
            base.OnScenePostSetUp();
            StartCoroutine(CAPowerIncreaseCoroutine());
            StartCoroutine(CAReportCoroutine());
        }

        private void ZoneCapturedHandler(CapturableZone obj, eSides prevSide, eSides capturingSide, bool isSilent) {
            ObjZoneRecord objRec = objRecords.Find(or => or.obj == obj);
            // The bonus is added only on the first capture by a non-defending side. Recaptures and
            // defender captures still go on to the launch roll below.
            if (!objRec.wasTakenOnce && capturingSide != defendingSide) {
                objRec.wasTakenOnce = true;
                caPower += nexus.parameters.caPowerPerZone_random.randomValue * difMod * atkMod;
            }

            float t = Mathf.Clamp01(caPower / currentCAPowerLimit);
            bool holdsAnyObj = objRecords.Exists(or => or.obj.core.allegiance.BelongsTo(defendingSide));
            // With power 30 against a limit of 60, t is 0.5, a 50% chance. If the defenders hold
            // no objective at all, the attack is launched regardless of the roll.
            if (UnityEngine.Random.value <= t || !holdsAnyObj) {
                LaunchCounterAttack();
            }
        }

        IEnumerator CAPowerIncreaseCoroutine() {
            WaitForSeconds wfs = new WaitForSeconds(60);
            while (true) {
                // Halving makes the per-minute chance lower than the capture chance: at a ratio of
                // 0.5 it is 25% each minute. The roll comes before income is added, so each tick
                // rolls on the power gathered so far.
                float t = Mathf.Clamp01(caPower / currentCAPowerLimit) / 2f; //tends to happen twice per game max
                if (UnityEngine.Random.value <= t) LaunchCounterAttack();

                AddCAPoints(currentCAIncome);
                yield return wfs;
            }
        }

        IEnumerator CAReportCoroutine() {
            WaitForSeconds wfs = new WaitForSeconds(30);
            while (true) {
                if (GLOBALOVERRIDES.AreDebugActionsAllowed) Debug.Log("Atk CA Power: " + caPower.ToString("0.0"));
                yield return wfs;
            }
        } 

        public void AddCAPoints(float value) {
            caPower += value * difMod * atkMod;
        }

        private void LaunchCounterAttack() {
            int spawnCount;
            int usedBudget;
            List<RoachAI> roaches = spawner.SpawnGroup(caPower, out spawnCount, out usedBudget);
            vetAssigner.Assign(roaches.Select(r => r.platoon).ToList(), false);

            // The budget is deducted before the zero-spawn check, so whatever the spawner reports
            // as used is spent either way. The event fires only when units actually spawned.
            caPower -= usedBudget;
            if (spawnCount == 0) return;
            CounterAttackStarted?.Invoke(spawnCount);

            if (GLOBALOVERRIDES.AreDebugActionsAllowed) {
                Debug.Log("CA Inited. Budget Used " + usedBudget.ToString("0.0") + ", CA Left: " + caPower.ToString("0.0"));
            }


        }

        class ObjZoneRecord {
            public ObjectiveZone obj;
            public bool wasTakenOnce;

            public ObjZoneRecord(ObjectiveZone obj) {
                this.obj = obj;
            }
        }
    }
}
