/*
 * Runs a convoy mode. Groups of AI platoons spawn at the first node of a linked route during the
 * phase and drive along it, and each platoon that reaches the end earns its side victory points in
 * proportion to its share of its group's starting value. Init must be called first, because it
 * builds the spawner, route and group list that the spawn, group and clean-up coroutines read.
 * Fractions of a VP are carried in totalVPGains between exits, and FinalizeVPs banks the whole
 * part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.GameModes
{
    /// <summary>
    /// Serialized tuning for convoys: looks, spawn list, per-platoon ammo and strength cuts, group
    /// budget, groups per phase, VP per group, and how much time at the phase end is cut from the
    /// spawn window.
    /// </summary>
    [Serializable]
    public class ConvoyParameters
    {
        public CamoParameters camoParams;
        public DecalParameters decalParams;
        public SpawnList spawnList;
        [Space(10f)] public FloatRange ammoLevels = new FloatRange(0f, 0.25f);
        public IntRange unitCountReductions = new IntRange(1, 2);
        public bool reduceSpeed = true;
        public FloatRange convoyDPSizeRange = new FloatRange(120f, 160f);
        public int groupsPerPhase = 10;
        public int VPPerGroup = 10;
        public float endPhaseTimeOffset = 360f;
    }
    
    public class WarfareConvoyManager : ConvoyManagerBase
    {
        private ConvoyParameters convParams;
        private List<NodeZone> nodes;
        private List<float> spawnTimes;
        
        private Spawner spawner;
        private SkitterAI skitter;
        private eSides side;

        /// <summary>
        /// Fractional VP earned by exits but not yet banked.
        /// </summary>
        private float totalVPGains;

        private const float spawnDelay = 2f;
        private const float spawnRadius = 200f;

        public void Init(
            SkitterAI skitter, 
            ConvoyParameters convParams,
            OpSpecialPA spa,
            List<NodeZone> allNodeZones)
        {
            this.convParams = convParams;
            side = skitter.side;
            this.skitter = skitter;
            spawner = new Spawner(convParams.spawnList, null);
            
            groups = new List<ConvoyGroup>();

            nodes = spa.GetLinkedNodes(allNodeZones);
            
            // All three coroutines rely on the fields set above.
            StartCoroutine(SpawnUpdate());
            StartCoroutine(GroupsUpdate());
            StartCoroutine(CleanUpUpdate());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            spawner?.OnDestroy();
        }

        public void FinalizeVPs()
        {
            // A NaN total would make the floor meaningless, so it is reset first.
            if (float.IsNaN(totalVPGains)) totalVPGains = 0;
            
            VPBank.active.AddPoints(side, Mathf.FloorToInt(totalVPGains));
        }

        public int GetRemainingVPs()
        {
            // Pending spawns plus live groups, each worth VPPerGroup. spawnTimes exists only once
            // SpawnUpdate is past its 5 s wait.
            return (spawnTimes.Count() + groups.Count()) 
                   * convParams.VPPerGroup;
        }

        #region Convoy Spawning

        private IEnumerator SpawnUpdate()
        {
            var wfs = new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(5f);

            // Requires a CountdownTimeModule. Its displayTime at this moment is taken as the phase
            // length.
            var phaseDuration = ((CountdownTimeModule)GameController.active.timeModule).displayTime;
            var safetyTime = 30f;
            // With displayTime 1800 and an offset of 360, 1440 s are split over 10 groups, 144 s
            // apart. The 30 s floor keeps a window when the offset exceeds the time left.
            var modPhaseDuration = Mathf.Max(safetyTime, phaseDuration - convParams.endPhaseTimeOffset);
            var spawnInterval = modPhaseDuration / convParams.groupsPerPhase;
            
            spawnTimes = new List<float>();
            for (int i = 0; i < convParams.groupsPerPhase; i++)
            {
                // Each group is due at 30 s plus its slot, jittered by up to a tenth of the
                // interval either way. Group 2 in the example lands between 303.6 and 332.4 s.
                spawnTimes.Add(
                    safetyTime 
                    + i * spawnInterval 
                    + Random.Range(-spawnInterval, spawnInterval)*0.1f);
            }
            while (true)
            {
                // At most one group starts per tick, and only while the route's first node is held
                // by the spawning side. Due times stay queued until then.
                for (int idx = 0; idx < spawnTimes.Count; idx++)
                    if (GameController.active.timeModule.timePassed >= spawnTimes[idx] 
                        && nodes[0].core.allegiance.BelongsTo(skitter.side))
                    {
                        StartCoroutine(SpawnGroup());
                        spawnTimes.RemoveAt(idx);
                        break;
                    }
                yield return wfs;
            }
        }
        
        #endregion

        #region CleanUp
        
        private IEnumerator CleanUpUpdate()
        {
            var wfs = new WaitForSeconds(1.5f);
            while (true)
            {
                // In the last 30 s of the countdown, one platoon per tick is taken out through
                // ExitPlatoon, and so scored, if the road ahead of it is still open. Groups this
                // leaves empty are removed by GroupsUpdate.
                var nonZeroGroup = groups.Find(g => g.traffRecords.Count > 0);
                var secondsLeft = ((CountdownTimeModule)GameController.active.timeModule).displayTime;
                if (secondsLeft < 30f && nonZeroGroup != null)
                {
                    var traffRecord =
                        nonZeroGroup.traffRecords.FirstOrDefault(tr => NullChecks.isNotNull(tr.plt));
                    if (traffRecord != null && IsRoadOpen(nonZeroGroup, traffRecord.nodeReached))
                        ExitPlatoon(nonZeroGroup, traffRecord);
                }
                yield return wfs;
            }
        }
        #endregion

        #region Group

        private IEnumerator SpawnGroup()
        {
            var wfs = new WaitForSeconds(spawnDelay);
            var spawnedPlts = new List<PlatoonCore>();

            // The budget is a random group size rounded to an int, and the spawner decides which
            // platoons fit in it.
            var spawns = spawner.AllocateForceUnderBudget(Mathf.RoundToInt(convParams.convoyDPSizeRange.randomValue));
            
            foreach (var spawn in spawns)
            {
                // Platoons scatter within 200 units of the first node and face the second, so the
                // route needs at least two nodes.
                var spawnLocation = nodes[0].core.position.RandomizeCircular(spawnRadius);
                var spawnRotation = WPUtils.LookRotation(nodes[1].core.position - nodes[0].core.position);
                var pltData = new PlatoonConstructionData(spawn.platoon, spawnLocation, spawnRotation);
                pltData.ammo01.value = convParams.ammoLevels.randomValue;
                // Strength is the max count minus a random reduction, floored at 1. Max 4 with
                // reduction 2 gives 2, and max 1 with reduction 1 still gives 1.
                pltData.unitCount.value = Mathf.Max(1, spawn.platoon.maxUnitCount - convParams.unitCountReductions.randomInclCeil);
                pltData.camoParams = convParams.camoParams;
                pltData.decalParams = convParams.decalParams;
                var plt = spawner.SpawnPlatoon(skitter.commander, spawn, pltData);
                if (convParams.reduceSpeed) plt.AddAffect(eAffectType.Affect_Slow25, Mathf.Infinity);
                
                spawnedPlts.Add(plt);
                // Waits 2 s between platoons. The group is registered only after the last one, so
                // GroupsUpdate never sees a partial group.
                yield return wfs;
            }

            var convoyGroup = new ConvoyGroup(side, nodes, spawnedPlts);
            groups.Add(convoyGroup);
        }

        protected override void ExitPlatoon(ConvoyGroup group, TrafficRecord trafRec)
        {
            var plt = trafRec.plt;

            // Share of the group's VP by starting value. A 45-value platoon in a 150-value group
            // with 10 VP per group earns 3. One worth 20 earns 1.33, which banks 1 and carries
            // 0.33.
            var evading = GetPltValue(plt) / group.initialDPCost * convParams.VPPerGroup;
            totalVPGains += evading;
            var intValue = Mathf.FloorToInt(totalVPGains);
            if (intValue > 0)
            {
                VPBank.active.AddPoints(side, Mathf.FloorToInt(totalVPGains));
                totalVPGains -= intValue;
                FloatingMessagesManager.active.AddMessage(
                    plt.position, 
                    "+" + intValue + " VP", 
                    FloatingMessagesManager.active.levelUpColor, 
                    8f, 
                    1f);
            }
            // A group with zero initial cost and a zero-value platoon yields NaN above, which
            // would otherwise carry into every later sum.
            if (float.IsNaN(totalVPGains)) totalVPGains = 0;

            // Scoring comes first because it reads the platoon's value and position before the
            // base removes it.
            base.ExitPlatoon(group, trafRec);
        }

        #endregion

    }
}
