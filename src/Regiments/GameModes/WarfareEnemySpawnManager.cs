/*
 * Spawns red attack waves for the current stage phase. Setup runs Init, copies that phase's attack
 * records, builds an AtkSwarmSpawner over the red spawn zones and starts the base
 * ActivationCoroutine. Activate adds a record's difficulty-scaled points to a shared budget and
 * starts SpawnCoroutine, which spawns a group about once a second, assigns veterancy and subtracts
 * what was spent. Every spawn raises AttackSpawned with the group count, which WarfareAnnouncer
 * turns into messages.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static meldefen.Regiments.GameModes.WarfareStageScripts;

namespace meldefen.Regiments.GameModes {
public class WarfareEnemySpawnManager : WarfareStageScriptBase<AttackRecord> {
    public event Action<int> AttackSpawned;
    public List<PlatoonCore> spawnedPlts { get; protected set; }
    private AtkSwarmSpawner mainSpawner;
    /// <summary>
    /// Shared by all running SpawnCoroutines, so overlapping records add to and draw from one
    /// budget.
    /// </summary>
    private float budgetLeft;

    public void Setup(
        WarfareInitNexus nexus,
        SkitterAI skitter,
        SpawnList spawnList,
        SpawnLimits spawnLimits)
    {
        Init(nexus);
        // ToList makes a new list, so changes to records leave the stage descriptor's array
        // untouched.
        records = nexus.gmSetup.stageDesc.scripts.phaseScripts[curStagePhaseID].atkRecords.ToList();
        var redSpawnZones
            = nexus.zoneManager.redSpawnNodes
            .Select(sn => sn.node.GetComponentInChildren<SpawnZone>())
            .ToList();
        mainSpawner = new AtkSwarmSpawner(skitter, redSpawnZones, spawnList, spawnLimits);

        spawnedPlts = new List<PlatoonCore>();
        StartCoroutine(ActivationCoroutine());
    }

    private List<PlatoonCore> SpawnAttack(
        AtkSwarmSpawner spawner, 
        float budget, 
        out int spawnCount,
        out int budgetUsed)
    {
        // Takes the platoons from the spawn results and appends them to spawnedPlts. It raises
        // AttackSpawned even when nothing spawned; the announcer ignores counts of 1 or less.
        var spawned 
            = spawner.SpawnGroup(budget, out spawnCount, out budgetUsed)
                .Select(r => r.platoon)
                .ToList();

        spawnedPlts.AddRange(spawned);
        AttackSpawned?.Invoke(spawnCount);
        return spawned;
    }

    protected override void Activate(AttackRecord record) {
        // For example, a record with 200 points at a 1.15 multiplier adds 230 to the budget.
        budgetLeft += record.points * nexus.gmSetup.campDesc.GetDifficultyMult(nexus.gmSetup.difficulty);
        StartCoroutine(SpawnCoroutine(record));
    }

    private IEnumerator SpawnCoroutine(AttackRecord record) {
        int budgetUsed;
        do {
            // Each wave may spend at most 400, and a negative budget is passed as 0. With 900
            // left, waves of up to 400 run until less than 50 remains.
            var spawned = SpawnAttack(mainSpawner, Mathf.Clamp(budgetLeft, 0f, 400f), out var spawnCount, out budgetUsed);

            // Veterancy shares are recomputed for every wave from the stage and difficulty, scaled
            // by the record's vetMult, and applied non-additively to only that wave's platoons.
            var diffMult = nexus.gmSetup.campDesc.GetDifficultyMult(nexus.gmSetup.difficulty);
            var adjVetPercs = nexus.gmSetup.stageDesc.GetAdjMobileVetPercentages(diffMult);
            var vetAssigner = new VeterancyAssigner(adjVetPercs.Mult(record.vetMult));
            vetAssigner.Assign(spawned, isAdditive: false);

            budgetLeft -= budgetUsed;
            yield return new WaitForSeconds(1);

        } while (budgetLeft >= 50 && budgetUsed != 0);
    }
}
}
