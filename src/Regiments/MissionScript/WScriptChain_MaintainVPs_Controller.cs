/*
 * Enforces a hold-at-least-N victory point objective for the active player. Init stores the
 * threshold, adds a visible mission task and a hidden hint task, and starts a coroutine that
 * checks the zones every half second. In Idle the countdown resets to 120 seconds, and dropping
 * below the threshold switches to Critical, shows the hint and makes an announcement. In Critical
 * the countdown shrinks while held plus capturing zones fall short, a second announcement comes at
 * 90 seconds, holding enough zones returns to Idle, and reaching zero ends the session.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
public class WScriptChain_MaintainVPs_Controller : SceneBehaviour {
    private WarfareInitNexus nexus;

    private List<PhaseVPZone> vpZones;
    /// <summary>
    /// Holds the same zones as vpZones, in the same order, viewed as NodeZone so their capture
    /// state can be read.
    /// </summary>
    private List<NodeZone> vpAsNodes;

    private int minVPCount;

    private const float recapPeriod = 120f;
    private float timeToRecap;

    private enum eState { Idle, Critical }
    private eState state;

    private MissionTask missionTask;
    private MissionTask hintTask;
    private bool didSecondAlert;

    /// <summary>
    /// The only place that fills the zone lists and starts the check coroutine.
    /// </summary>
    public void Init(WarfareInitNexus nexus, int minVPCount) {
        this.nexus = nexus;
        this.minVPCount = minVPCount;
        timeToRecap = recapPeriod;
        state = eState.Idle;

        vpZones = WarfareGMZoneManager.active.vpZones;
        vpAsNodes = vpZones.Select(z => z.GetComponent<NodeZone>()).ToList();

        missionTask = PlayerGUI.MissionTasksPanel.active.AddMissionTask(
            new[] { "LS_MissionTask_HoldAtLeast" },
            new[] { new[] { minVPCount.ToString() } }
        );
        missionTask.SetState(eMissionTaskStatuses.Active, true);

        hintTask =  PlayerGUI.MissionTasksPanel.active.AddMissionTask(new []{ "" });
        hintTask.SetState(eMissionTaskStatuses.Hidden, true);

        StartCoroutine(CheckCoroutine());
    }

    private IEnumerator CheckCoroutine() {
        WaitForSeconds wfs = new WaitForSeconds(0.5f);

        while(true) {
            yield return wfs;

            switch(state) {
                case eState.Idle:
                    timeToRecap = recapPeriod;
                    // Counts the zones currently owned by the active player's side.
                    var friendlyVPs = vpZones.Count(v => v.core.allegiance.BelongsTo(GameQueries.activePlayer.side));
                    if(friendlyVPs < minVPCount) {
                        state = eState.Critical;
                        didSecondAlert = false;
                        hintTask.SetState(eMissionTaskStatuses.Active, true);
                        PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_MissionTask_HoldAtLeast_Hint");
                    }
                    break;
                case eState.Critical:
                    friendlyVPs = vpZones.Count(v => v.core.allegiance.BelongsTo(GameQueries.activePlayer.side));
                    // Zones the player's side is capturing help stop the clock, but only owned
                    // zones return the state to Idle.
                    var captureCount = vpAsNodes.Count(v =>
                        v.state == CapturableZone.eFlagStates.Capturing && v.currentSide == GameQueries.activePlayer.side);

                    if(friendlyVPs + captureCount < minVPCount) {
                        // Each poll subtracts the poll interval; starting at 120, 60 polls of
                        // shortfall (30 seconds) reach 90 and trigger the second alert.
                        timeToRecap -= 0.5f;
                    }

                    hintTask.SetLocIDs("LS_MissionTask_Remaining", " ", TimerManager.TimeToString(timeToRecap));

                    if(friendlyVPs >= minVPCount) {
                        state = eState.Idle;
                        hintTask.SetState(eMissionTaskStatuses.Hidden, true);
                    }

                    if(timeToRecap <= 90f && !didSecondAlert) {
                        PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_MissionTask_HoldAtLeast_Hint");
                        didSecondAlert = true;
                    }

                    if(timeToRecap <= 0f) {
                        // Ends the session with eSides.Red and a Total result, then stops the
                        // coroutine so the session is not ended again.
                        GameController.active.EndSession(eSides.Red, eGameResult.Total, eSessionEndType.ProperFinish);
                        StopAllCoroutines();
                    }

                    break;
            }
        }
    }
}
}
