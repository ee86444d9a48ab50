/*
 * Runs a scouting objective in which Blue platoons become scout targets, and scouting them earns
 * Blue VP until scoutLimit is reached. Activate shows the mission task, scales identification
 * speed by 1 / idTimeMult, and attaches a label and a PlatoonScoutTargetModule to each existing
 * Blue platoon and to each later one reported by PlatoonFullSpawned. Each WasScouted event adds
 * vpPerPlt points and updates the remaining count. OnDestroy restores the speed modifier to 1 and
 * unsubscribes.
 */
#region

using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
	public class WScriptChain_Scout : ScriptChainBase {
    private readonly WarfareInitNexus nexus;
    private readonly WScriptChain_Scout_Parameters parameters;

    private MissionTask missionTask;

    private int scoutedPltsCount;
    private int scoutedPltsRequired;

    public WScriptChain_Scout(WarfareInitNexus nexus, WScriptChain_Scout_Parameters parameters) {
        this.nexus = nexus;
        this.parameters = parameters;
        scoutedPltsRequired = parameters.scoutLimit;
    }

    public override void Activate() {
        missionTask = PlayerGUI.MissionTasksPanel.active.AddMissionTask(new[] { "LS_MissionTask_Scout", "\n", "LS_MissionTask_Remaining", " ", parameters.scoutLimit.ToString() });
        missionTask.SetState(eMissionTaskStatuses.Active, true);

        // With the default multiplier of 2, the modifier becomes 0.5.
        GLOBALOVERRIDES.active.IdentSpeedMod = 1f / parameters.idTimeMult;

        // Platoons that already exist are handled here, and the event subscription covers those
        // spawned later.
        GameQueries.allPlatoons.ForEach(p => PlatoonSpawnedHandler(p));
        PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        GLOBALOVERRIDES.active.IdentSpeedMod = 1f;
        PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
    }

    protected void PlatoonSpawnedHandler(PlatoonCore plt) {
        if(plt.side != eSides.Blue) {
            return;
        }

        var pltLabelScoutCtrl = WPUtils.Instantiate(parameters.pltLabelScoutPrefab, plt.pltLabel.transform, false);
        var scoutTargetCtrl = pltLabelScoutCtrl.GetComponentInChildren<PltLabelScoutTarget>();

        var scoutTarget = plt.gameObject.AddComponent<PlatoonScoutTargetModule>();
        scoutTarget.Init(scoutTargetCtrl);
        scoutTarget.WasScouted += WasScoutedHandler;
    }

    protected void WasScoutedHandler() {
        // Calls past the limit are ignored, so both the VP and the counter stop at
        // scoutedPltsRequired.
        if(scoutedPltsCount >= scoutedPltsRequired) {
            return;
        }

        scoutedPltsCount++;
        VPBank.active.AddPoints(eSides.Blue, parameters.vpPerPlt);

        missionTask.SetLocIDs("LS_MissionTask_Scout", "\n", "LS_MissionTask_Remaining", " ", (scoutedPltsRequired - scoutedPltsCount).ToString());

        if(scoutedPltsCount == scoutedPltsRequired) {
            missionTask.SetState(eMissionTaskStatuses.Completed, false);
        }
    }

    public int GetRemainingVPs() {
        // For example, 20 required, 7 scouted and 5 VP each leave 65.
        return (scoutedPltsRequired - scoutedPltsCount) * parameters.vpPerPlt;
    }
}
}
