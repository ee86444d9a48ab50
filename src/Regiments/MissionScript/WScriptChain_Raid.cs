/*
 * Runs a raid objective against one garrison, found by its guid. Activate collects the garrison
 * record's platoons, marks each one with a target label, shows a mission task with the remaining
 * unit count and subscribes to unit removals. Each removed unit from a tracked platoon awards Blue
 * vpPerUnit points, shows a floating '+N VP' message and refreshes the count; the task completes
 * when the count reaches zero. OnDestroy unsubscribes the handler.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
public class WScriptChain_Raid : ScriptChainBase {
    private readonly WarfareInitNexus nexus;
    private readonly WScriptChain_Raid_Parameters parameters;

    private List<PlatoonCore> trackedPlts;

    private MissionTask missionTask;
    private string[] missTaskMainLocs;
    private string[][] zoneNameLocs;

    public WScriptChain_Raid(WarfareInitNexus nexus, WScriptChain_Raid_Parameters parameters) {
        this.nexus = nexus;
        this.parameters = parameters;
    }

    public override void Activate() {
        // First throws InvalidOperationException when no garrison zone under any node has this
        // guid.
        var garr = nexus.zoneManager.allNodeZones.Select(n => n.GetComponentsInChildren<GarrisonZone>())
            .ToFlatList()
            .First(gc => gc.guid == parameters.targetGarrisonGuid);
        var garrRec = WarfareGarrisonManager.active.garrisonRecords.Find(gr => gr.garrisonGuid == parameters.targetGarrisonGuid);

        if(garr == null || garrRec == null) {
            throw new UnityException("Raid ScriptChain Exception: Node " + parameters.targetGarrisonGuid + " not found");
        }

        trackedPlts = garrRec.platoons.ToList();
        // Drops entries for which isNull is true, so labels and counts cover only the remaining
        // platoons.
        trackedPlts.RemoveAll(p => p.isNull());

        // With no platoons, no task is shown and the removal handler is never subscribed.
        if(trackedPlts.Count == 0) {
            return;
        }

        trackedPlts.ForEach(plt => {
            var groupIcon = WPUtils.Instantiate(parameters.pltLabelTargetPrefab, plt.pltLabel.transform, false);
        });

        int vpsRemaining = trackedPlts.Sum(p => p.unitCount);

        // Index 4 holds the remaining count and is overwritten by UnitRemovedHandler.
        missTaskMainLocs = new[] { "LS_MissionTask_Destroy_Node", "\n", "LS_MissionTask_Remaining", " ", vpsRemaining.ToString() };
        zoneNameLocs = new[] { new[] { string.Concat(garr.core.locIDs) } };
        missionTask  = PlayerGUI.MissionTasksPanel.active.AddMissionTask(missTaskMainLocs, zoneNameLocs);
        missionTask.SetState(eMissionTaskStatuses.Active, true);

        PlatoonEvents.UnitRemoved += UnitRemovedHandler;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
    }

    protected void UnitRemovedHandler(Regiments.Units.UnitCore unit, UnitDeathEventData uded) {
        // Only units of the platoons collected at activation count.
        if(!trackedPlts.Contains(unit.platoon)) {
            return;
        }

        VPBank.active.AddPoints(eSides.Blue, parameters.vpPerUnit);

        var pos = Vector3.up * 50f + unit.position;
        FloatingMessagesManager.active.AddMessage(pos, "+" + parameters.vpPerUnit + " VP", FloatingMessagesManager.active.levelUpColor, 8f, 1f);

        int vpsRemaining = trackedPlts.Sum(p => p.unitCount);
        missTaskMainLocs[4] = vpsRemaining.ToString();
        missionTask.SetLocIDs(missTaskMainLocs, zoneNameLocs);

        if(vpsRemaining == 0) {
            missionTask.SetState(eMissionTaskStatuses.Completed, false);
        }
    }

    /// <summary>
    /// Unlike the task text, this multiplies by vpPerUnit and skips null platoons; for example, 3
    /// platoons of 4 units at 5 VP each give 60.
    /// </summary>
    public int GetRemainingVPs() {
        return trackedPlts.Where(p => p.isNotNull()).Sum(p => p.unitCount * parameters.vpPerUnit);
    }
}
}
