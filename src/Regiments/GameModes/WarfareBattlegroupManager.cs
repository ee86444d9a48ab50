/*
 * Builds the attack spawner for a phase. Setup stores the nexus, copies the phase counters from
 * the game mode setup, collects the SpawnZone under each red spawn node and wraps the zones in an
 * AtkSwarmSpawner together with the given AI, spawn list and limits. The class defines no other
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Units;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Commanders;
using meldefen.Localization;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.GUI;
using meldefen.Regiments.MissionScript;
using static meldefen.Regiments.GameModes.WarfareStageScripts;

namespace meldefen.Regiments.GameModes {
public class WarfareBattlegroupManager : SceneBehaviour {
    public event Action<int> AttackSpawned;
    private WarfareInitNexus nexus;
    private AtkSwarmSpawner mainSpawner;
    private VeterancyAssigner vetAssigner;
    private List<PlatoonCore> spawnedPlts;
    private List<AttackRecord> phaseAtkRecords;

    private int phaseID;
    private int curStagePhaseID;

    public void Setup(
        WarfareInitNexus nexus, 
        SkitterAI skitter, 
        SpawnList spawnList,
        SpawnLimits spawnLimits)
    {
        this.nexus = nexus;
        // Copied once, so any later change to gmSetup's phase counters does not reach this
        // component.
        phaseID = nexus.gmSetup.phaseID;
        curStagePhaseID = nexus.gmSetup.curPhaseCountOnStage;

        // GetComponentInChildren returns the first SpawnZone under each node, or null if the node
        // has none, so the list keeps one entry per red spawn node.
        var redSpawnZones
            = nexus.zoneManager.redSpawnNodes
            .Select(sn => sn.node.GetComponentInChildren<SpawnZone>())
            .ToList();
        mainSpawner = new AtkSwarmSpawner(skitter, redSpawnZones, spawnList, spawnLimits);


        spawnedPlts = new List<PlatoonCore>();
    }
}
}
