/*
 * Drives the attacker's timed reinforcements. Setup picks a random income sequence, builds three
 * swarm spawners and fires an immediate probing attack. A coroutine then polls once per second.
 * Each time elapsed time reaches the next record's minute mark, it adds difficulty-scaled income
 * to a carried-over budget and spends it on a main attack and sometimes a flank attack. Spawned
 * platoons are tracked and given veterancy through one shared assigner.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using UnityEngine;
using System.Linq;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{
    public class MobDefAtkSpawnManager : SceneBehaviour
    {
        MobDefInitNexus nexus;
        MobDefZoneMonitor zoneMonitor;

        List<IncomeSequenceRecord> incomeSequence;
        int seqCounter;
        AtkSwarmSpawner mainSpawner;
        AtkSwarmSpawner flankSpawner;
        AtkSwarmSpawner probeSpawner;
        VeterancyAssigner vetAssigner;

        /// <summary>
        /// Carried between income steps: each step adds income and subtracts what the spawners
        /// report as spent, so unspent points roll into the next attack.
        /// </summary>
        float budgetLeft;

        List<PlatoonCore> spawnedPlts;

        public void Setup(
            MobDefInitNexus nexus, 
            SkitterAI skitter, 
            MobDefZoneMonitor zoneMonitor,
            SpawnList spawnList)
        {
            this.nexus = nexus;
            this.zoneMonitor = zoneMonitor;

            incomeSequence = nexus.parameters.incomeSequenceVariants.GetRandom().sequence.records;

            vetAssigner = new VeterancyAssigner(nexus.parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));
            mainSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkSpawns, spawnList, nexus.parameters.atkSpawnLimits);
            // The flank spawner uses the flank spawns and the probe spawner uses the main attack
            // spawns, but both take the probe spawn limits.
            flankSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkFlankSpawns, spawnList, nexus.parameters.probeAtkSpawnLimits);
            probeSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkSpawns, spawnList, nexus.parameters.probeAtkSpawnLimits);

            seqCounter = 0;
            spawnedPlts = new List<PlatoonCore>();
            StartCoroutine(IncomeCoroutine());

            probeSpawner.SpawnGroup(nexus.parameters.probingAtkBudget * GLOBALOVERRIDES.START_DP_MOD, out int sqdCount, out int _);
        }

        IEnumerator IncomeCoroutine()
        {
            // time grows by deltaT per loop, not by measured time, so it counts iterations spaced
            // by the one-second wait.
            float deltaT = 1f;
            float time = 0;
            WaitForSeconds wfs = new WaitForSeconds(deltaT);
            while(seqCounter < incomeSequence.Count)
            {
                time += deltaT;
                // Example: a record with timeInMins 2 fires once time reaches 120, after 120
                // iterations. Only one record is consumed per iteration, so records with equal
                // times fire on consecutive seconds.
                if (time / 60 >= incomeSequence[seqCounter].timeInMins)
                {
                    float income = incomeSequence[seqCounter].dpAmount * nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty) * GLOBALOVERRIDES.INCOME_DP_MOD;

                    // Destroyed or retreating platoons are dropped from the tracked list before
                    // new ones are added.
                    spawnedPlts.RemoveAll(p => NullChecks.IsNull(p) || p.isRetreating == true);

                    budgetLeft += Mathf.Max(income, 0);
                    // With chance about 0.25 the whole budget goes to the main attack; otherwise
                    // 25 to 40 percent is split off for the flank. Example: budget 100 and a
                    // factor of 0.3 give 30 flank and 70 main.
                    float splitBudget = Random.value <= 0.25f ? 0 : budgetLeft * Random.Range(0.25f, 0.4f);
                    float mainBudget = budgetLeft - splitBudget;

                    budgetLeft -= SpawnAttack(mainSpawner, mainBudget);

                    if(splitBudget > 0)
                        budgetLeft -= SpawnAttack(flankSpawner, splitBudget);

                    seqCounter += 1;
                }

                yield return wfs;
            }
        }

        int SpawnAttack(AtkSwarmSpawner spawner, float budget)
        {
            IEnumerable<RoachAI> roaches = spawner.SpawnGroup(budget, out int sqdCount, out int spendBudget);
            List<PlatoonCore> spawned = roaches.Select(r => r.platoon).ToList();
            spawnedPlts.AddRange(spawned);
            vetAssigner.Assign(spawned);
            return spendBudget;
        }
    }
}
