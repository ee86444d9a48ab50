/*
 * Drives the attacking side's waves in static defence. Setup picks a random wave-sequence variant,
 * builds three swarm spawners and starts two coroutines. One sends a probing attack and then
 * launches each wave record when its minute mark passes; each wave fires a preparation barrage and
 * then spends a carried-over budget on main and flank groups. The other orders a wave to retreat
 * once it has no combat units left. Spawned platoons get veterancy from a difficulty-adjusted
 * assigner.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefAtkSpawnManager : SceneBehaviour
    {
        private StatDefInitNexus nexus;

        private StatDefWaves waveSequence;
        private List<GameObject> prepBarrages;
        /// <summary>
        /// Index of the next wave record to launch.
        /// </summary>
        private int waveCounter;

        private AtkSwarmSpawner mainSpawner;
        private AtkSwarmSpawner flankSpawner;
        private AtkSwarmSpawner probeSpawner;

        private VeterancyAssigner vetAssigner;

        /// <summary>
        /// Carries unspent points from one wave to the next, since spawning stops once less than
        /// 100 remains.
        /// </summary>
        private float budgetLeft;

        /// <summary>
        /// activeWaves must exist before WaveRetreatCoroutine starts iterating it.
        /// </summary>
        public void Setup(StatDefInitNexus nexus, SkitterAI skitter, SpawnList spawnList) {
            activeWaves = new List<WaveInstance>();

            this.nexus = nexus;

            var wave_prep_list = nexus.parameters.waveSequenceVariants.GetRandom();
            waveSequence = wave_prep_list.sequence;
            prepBarrages = wave_prep_list.prepBarrages;
            vetAssigner = new VeterancyAssigner(nexus.parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));

            mainSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkSpawns, spawnList, nexus.parameters.atkSpawnLimits);
            flankSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkFlankSpawns, spawnList, nexus.parameters.probeAtkSpawnLimits);
            // Uses the same spawn zones as the main spawner but the probe spawn limits.
            probeSpawner = new AtkSwarmSpawner(skitter, nexus.zoneManager.atkSpawns, spawnList, nexus.parameters.probeAtkSpawnLimits);

            waveCounter = 0;

            StartCoroutine(WaveCoroutine());
            StartCoroutine(WaveRetreatCoroutine());            
        }

        private IEnumerator WaveCoroutine() {
            yield return new WaitForSeconds(1);

            // One probing attack one second after setup, scaled by the global start modifier,
            // independent of the wave records.
            probeSpawner.SpawnGroup(nexus.parameters.probingAtkBudget * GLOBALOVERRIDES.START_DP_MOD, out _, out _);

            var deltaT = 1f;
            float time = 0;
            var wfs = new WaitForSeconds(deltaT);
            yield return null;

            var waveRecords = waveSequence.records;
            // Ticks once per second and tests only the record at waveCounter, so records must be
            // sorted by time and at most one wave launches per tick. For example, a record at 2.5
            // minutes launches when time reaches 150 seconds.
            while(waveCounter < waveSequence.records.Count) {
                time += deltaT;

                if (time / 60 >= waveRecords[waveCounter].timeInMins) {
                    StartCoroutine(WaveCoroutine(waveRecords[waveCounter]));
                    waveCounter++;
                }

                yield return wfs;
            }
        }

        private class WaveInstance {
            public List<PlatoonCore> platoons;
        }

        private List<WaveInstance> activeWaves;

        /// <summary>
        /// Waves overlap freely. Each waits 0–20 seconds, fires its barrage, then waits 20–40
        /// seconds more, so units arrive 20–60 seconds after the scheduled minute.
        /// </summary>
        private IEnumerator WaveCoroutine(StatDefWaveRecord waveRecord) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 20f)); 
            SpawnPrepBarrage(waveRecord);
            yield return new WaitForSeconds(UnityEngine.Random.Range(20f, 40f));

            var units = SpawnWave(waveRecord);

            activeWaves.Add(new WaveInstance() { platoons = units });
        }

        private void SpawnPrepBarrage(StatDefWaveRecord waveRecord) {
            int adjusted_prep_count = waveRecord.prepBarragesCount;

            //reduce easy and medium mode prep by 1.
            if (nexus.gmSetup.difficulty == eModeDifficulty.Medium || nexus.gmSetup.difficulty == eModeDifficulty.Easy)
            {
                // For example, a record with one barrage gives 0 on Easy or Medium, and the method
                // returns without firing.
                adjusted_prep_count--;
            }

            if (adjusted_prep_count == 0)
            {
                return;
            }

            // Integer Random.Range(-1, 1) yields -1 or 0, so the count is the adjusted value or
            // one less. If the count ends up zero or negative, the loop does nothing.
            int count = adjusted_prep_count + UnityEngine.Random.Range(-1, 1);
            for(int ii = 0; ii < count; ii++) {
                WPUtils.Instantiate(prepBarrages.GetRandom());
            }
        }

        private List<PlatoonCore> SpawnWave(StatDefWaveRecord waveRecord) {
            var allSpawnedPlts = new List<PlatoonCore>();

            // Negative income is ignored, so a wave never reduces the carried budget.
            var income = waveRecord.dpAmount * nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty) * GLOBALOVERRIDES.INCOME_DP_MOD;
            budgetLeft += Mathf.Max(income, 0);

            // Each pass splits the budget. In 25% of passes there is no flank; otherwise the flank
            // takes 25–40% of the budget, capped at 300. The main group takes the rest, capped at
            // a random 450–800. For example, a budget of 1000 with 30% gives a 300 flank and 700
            // for the main group, which is kept unless the cap rolls below 700.
            while (budgetLeft >= 100) {
                //25% chance to spawn no flank
                var flank = UnityEngine.Random.value <= 0.25f ? 0 : budgetLeft * UnityEngine.Random.Range(0.25f, 0.4f);
                flank = Mathf.Clamp(flank, 0, 300f);

                var main = budgetLeft - flank;
                main = Mathf.Clamp(main, 0, UnityEngine.Random.Range(450f, 800f));

                if (main > 0)
                    budgetLeft -= SpawnAttack(mainSpawner, main, allSpawnedPlts);

                if (flank > 0)
                    budgetLeft -= SpawnAttack(flankSpawner, flank, allSpawnedPlts);

                if (GLOBALOVERRIDES.AreDebugActionsAllowed && Application.isEditor)
                    Debug.Log("Atk spawned. Income: " + income.ToString("0.0") + "\n Main: " + main.ToString("0.0") + " Flank: " + flank.ToString("0.0") + "\n Bugdet Left: " + budgetLeft.ToString("0.0"));
            }

            return allSpawnedPlts;
        }

        /// <summary>
        /// Checks every wave each second and never drops waves from the list. A wave whose live,
        /// non-retreating platoons include no combat roach is ordered to retreat.
        /// </summary>
        private IEnumerator WaveRetreatCoroutine() {
            while (true) {

                for(int ii = 0; ii < activeWaves.Count; ii++) {

                    var plts = activeWaves[ii].platoons.Where(p => NullChecks.isNotNull(p) && !p.isRetreating).ToList();

                    if (plts.Where(p => p.parameters.IsCombatRoach()).Count() == 0)
                    {
                        new RetreatOrder(plts).Issue();
                    }
                }

                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Only the spent amount is subtracted from the budget; the out-of-budget count is
        /// discarded.
        /// </summary>
        private int SpawnAttack(AtkSwarmSpawner spawner, float budget, List<PlatoonCore> allSpawnedPlts) {
            var plts = spawner.SpawnGroup(budget, out int outOfBudget, out int spent).Select(r => r.platoon).ToList();

            vetAssigner.Assign(plts);
            allSpawnedPlts.AddRange(plts);

            return spent;
        }
    }
}
