/*
 * Drives red attacks and red TA income in a procedural operation. ProcOpEnemySpawnManager reads
 * the current stage phase's attack records, and each activated record adds difficulty-scaled
 * points to a shared budget. A coroutine spends that budget on swarm spawns at the red spawn
 * nodes, assigns veterancy and raises AttackSpawned for each group. ProcOpEnemyTAsManager adds red
 * TA points every scene update at a difficulty-scaled per-second rate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;
using System.Collections;
using System;
using meldefen.Regiments.AI.Skitter;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpEnemySpawnManager : ProcOpStageScriptBase<ProcOpStageScripts.AttackRecord>
    {
        private AtkSwarmSpawner mainSpawner;
        /// <summary>
        /// Represents the number of points left to spawn from whatever various reasons, so it will carry
        /// over to the next attack. 
        /// </summary>
        private float budgetLeft;

        public List<PlatoonCore> spawnedPlts { get; protected set; }

        public event System.Action<int> AttackSpawned;

        public void Setup(ProcOpInitNexus nexus, SkitterAI skitter, SpawnList spawnList, SpawnLimits spawnLimits)
        {
            this.Init(nexus);
            // Init(nexus) runs first, and only the records of the base class's curStagePhaseID are
            // copied.
            records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].atkRecords.ToList();

            List<SpawnZone> spawnZones = nexus.zoneManager.redSpawnNodes.Select(sn => sn.node.GetComponentInChildren<SpawnZone>()).ToList();
            mainSpawner = new AtkSwarmSpawner(skitter, spawnZones, spawnList, spawnLimits);

            // spawnedPlts and mainSpawner are set before the coroutine starts, because
            // StartCoroutine runs its body up to the first yield immediately.
            spawnedPlts = new List<PlatoonCore>();

            StartCoroutine(ActivationCoroutine());
        }

        /// <summary>
        /// Spawns one group within the budget, stores its platoons in spawnedPlts and reports the
        /// spawn count to listeners such as ProcOpAnnouncer.
        /// </summary>
        private List<PlatoonCore> SpawnAttack(AtkSwarmSpawner spawner, float budget, out int spawnCount, out int budgetUsed)
        {
            var result = spawner.SpawnGroup(budget, out spawnCount, out budgetUsed).Select(r => r.platoon).ToList();
            spawnedPlts.AddRange(result);
            AttackSpawned?.Invoke(spawnCount);
            return result;
        }

        protected override void Activate(ProcOpStageScripts.AttackRecord record)
        {
            var difficultyMult = nexus.gmSetup.runParams.GetDifficultyMult(nexus.gmSetup.difficulty);
            // Budgets add up, so a 200-point record at multiplier 1.5 adds 300 to whatever earlier
            // attacks left unspent.
            budgetLeft += record.points * difficultyMult;
            StartCoroutine(SpawnCoroutine(record));
        }

        /// <summary>
        /// Spends the budget in chunks of at most 400, one second apart. With 900 and full use each
        /// time, it spends 400, 400 and 100, then stops. It also stops when a chunk uses nothing,
        /// and any remainder carries over to the next record. Overlapping coroutines share
        /// budgetLeft.
        /// </summary>
        private IEnumerator SpawnCoroutine(ProcOpStageScripts.AttackRecord record)
        {
            int budgetUsed;

            do
            {
                int spawnCount;
                var plts = SpawnAttack(mainSpawner, Mathf.Clamp(budgetLeft, 0, 400), out spawnCount, out budgetUsed);

                var diffMult = nexus.gmSetup.runParams.GetDifficultyMult(nexus.gmSetup.difficulty);
                // Veterancy uses the stage's difficulty-adjusted percentages scaled by the
                // record's vetMult, applied only to this chunk's platoons.
                VeterancyAssigner assigner = new VeterancyAssigner(nexus.gmSetup.stageDesc.GetAdjMobileVetPercentages(diffMult).Mult(record.vetMult));
                assigner.Assign(plts);

                budgetLeft -= budgetUsed;

                yield return new WaitForSeconds(1);
            }
            while (budgetLeft >= 50 && budgetUsed != 0);
        }
    }

    public class ProcOpEnemyTAsManager : TAsManagerBase
    {
        private ProcOpInitNexus nexus;

        /// <summary>
        /// Must run before the first SceneUpdate, which reads nexus.
        /// </summary>
        public void Setup(ProcOpInitNexus nexus, SkitterAI skitter)
        {
            this.nexus = nexus;
            TAList taList = nexus.gmSetup.stageDesc.redTAList;
            Setup(taList, skitter);
        }

        protected override void SceneUpdate()
        {
            var diffMult = nexus.gmSetup.runParams.GetDifficultyMult(nexus.gmSetup.difficulty);
            // TA points accrue per frame, so 2 per second at multiplier 1.5 over a 0.02 s frame
            // adds 0.06.
            skitter.commander.TAPoints.AddTP(nexus.gmSetup.stageDesc.RedTAPerSecond * diffMult * Time.deltaTime);
        }
    }
}
