/*
 * VP bookkeeping for Warfare stages. DoVPCheck reports a VP win when the stage allows one, the
 * live VP sum is zero or less, and the phase count on the stage has reached
 * preventEarlyExitBeforePhase. The live sum adds the pools of the current VP zones and the
 * remaining VPs of convoy, raid, scout, block and stampede script chains. The saved and clean sums
 * read zone VPs from a save state or a point array prefab, then add the most VPs that the script
 * chain parameters can award.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using meldefen.Mapping.GPPoints;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes {

public static class WarfareUtils {
    public static bool DoVPCheck(WarfareGameModeSetup gmSetup) {
        // For example, with preventEarlyExitBeforePhase 3 and a current phase count of 2, this
        // returns false even at zero VPs.
        return gmSetup.stageDesc.winStageByVPs && 
            GetLiveVPSum() <= 0 && 
            !(
                gmSetup.curPhaseCountOnStage < gmSetup.stageDesc.preventEarlyExitBeforePhase
            );
    }

    /// <summary>
    /// Reads WarfareGMZoneManager.active and WarfareGameMode.active, so both must exist when it is
    /// called.
    /// </summary>
    public static int GetLiveVPSum() {
        return GetLiveVPSum(WarfareGMZoneManager.active.vpZones, 
            WarfareGameMode.active.GetComponent<WarfareScriptChainsManager>().scriptChains);
    }

    public static int GetLiveVPSum(
        List<PhaseVPZone> vpZones,
        List<ScriptChainBase> scriptChains)
    {
        var sum = 0;

        for (int i = 0; i < vpZones.Count; i++) {
            var z = vpZones[i];
            sum += z.vpData.VPPool;
        }

        // Each chain is tested against every type. Chains of any other type add nothing.
        foreach (var sc in scriptChains) {
            if (sc is WScriptChain_Convoy) {
                var convoySC = sc as WScriptChain_Convoy;
                sum += convoySC.GetRemainingVPs();
            }
            if (sc is WScriptChain_Raid) {
                var raidSC = sc as WScriptChain_Raid;
                sum += raidSC.GetRemainingVPs();
            }
            if (sc is WScriptChain_Scout) {
                var scoutSC = sc as WScriptChain_Scout;
                sum += scoutSC.GetRemainingVPs();
            }
            if (sc is WScriptChain_Block) {
                var blockSC = sc as WScriptChain_Block;
                sum += blockSC.GetRemainingVPs();
            }
            if (sc is WScriptChain_Stampede) {
                var stampedeSC = sc as WScriptChain_Stampede;
                sum += stampedeSC.GetRemainingVPs();
            }
        }

        return sum;
    }

    public static int GetStageSaveVPSum(
        ZonesSaveState zoneSave, 
        PhaseSaveState phaseSave,
        GameObject pointArrayPrefab,
        List<ScriptChainParametersBase> scriptChains)
    {
        var sum = 0;
        // Only node records flagged hasVPData add their pool.
        sum += zoneSave.nodeRecords.Where(r => r.hasVPData).Sum(r => r.vpData.VPPool);
        sum += GetScriptChainVPs(pointArrayPrefab, scriptChains);
        return sum;
    }

    public static int GetCleanStageVPSum(
        GameObject pointArrayPrefab,
        int paIndex,
        List<ScriptChainParametersBase> scriptChains)
    {
        var sum = 0;
        // Passing true lets GetComponentInChildren include inactive children. Nodes without a
        // PhaseVPComponent add nothing.
        var pointArray = pointArrayPrefab.GetComponentInChildren<WarfarePAArray>(true).GetPA(paIndex);
        var vpPoints = pointArray.nodeArray.nodes;
        foreach (var p in vpPoints) {
            var vpComp = p.GetComponentInChildren<PhaseVPComponent>(true);
            if (vpComp != null) {
                sum += vpComp.vpData.VPPool;
            }
        }
        sum += GetScriptChainVPs(pointArrayPrefab, scriptChains);
        return sum;
    }

    public static int GetScriptChainVPs(GameObject pointArrayPrefab, List<ScriptChainParametersBase> scriptChains ) 
    {
        var sum = 0;
        // Distinct handles each parameter asset once. For convoy and stampede, the number of times
        // the asset appears in the list counts its phases. For example, a convoy listed 3 times
        // with 2 groups per phase at 10 VP each adds 60.
        foreach (var scriptChain in scriptChains.Distinct()) {
            if (scriptChain is WScriptChain_Convoy_Parameters) {
                var convoyParams = scriptChain as WScriptChain_Convoy_Parameters;
                var convoyPhaseCount = scriptChains.Where(sc => sc == scriptChain).Count();
                sum += convoyPhaseCount * convoyParams.convoyParams.groupsPerPhase * convoyParams.convoyParams.VPPerGroup;
            }
            if (scriptChain is WScriptChain_Raid_Parameters) {
                var scriptParams = scriptChain as WScriptChain_Raid_Parameters;
                // First throws InvalidOperationException if no garrison under the prefab has the
                // target guid. Each preset spawn counts its unitCount when overridden, otherwise
                // the platoon's maxUnitCount, and the total is multiplied by vpPerUnit.
                var destinationPoint
                    = pointArrayPrefab.GetComponentsInChildren<GarrisonComponent>(true)
                    .First(gc => gc.guid == scriptParams.targetGarrisonGuid);
                var unitsPossiblyRequired
                    = destinationPoint.presetSpawns.Sum(ps => ps.overrideUnitCount ? ps.unitCount : ps.pltParamsToSpawn.maxUnitCount);
                sum += unitsPossiblyRequired * scriptParams.vpPerUnit;
            }
            if (scriptChain is WScriptChain_Scout_Parameters) {
                var scoutParams = scriptChain as WScriptChain_Scout_Parameters;
                // A scout chain is counted once, however many times its asset appears in the list.
                sum += scoutParams.scoutLimit * scoutParams.vpPerPlt;
            }
            if (scriptChain is WScriptChain_Stampede_Parameters) {
                var stampedeParams = scriptChain as WScriptChain_Stampede_Parameters;
                var stampedePhaseCount = scriptChains.Where(sc => sc == scriptChain).Count();
                sum += stampedePhaseCount * stampedeParams.vpPerUnit * stampedeParams.unitsRequired;
            }
        }
        return sum;
    }
}
}
