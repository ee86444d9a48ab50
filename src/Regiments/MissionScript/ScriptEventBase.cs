/*
 * Base for mission script events, driven by scene callbacks: setup calls Prepare, and post-setup
 * starts the event unless manualActivation is set. The payload runs either at once or when a timer
 * of delay seconds elapses, and EventFired is raised once, either immediately or on that same
 * timer, after which its subscribers are dropped. SingleCmdrScriptEventBase resolves a commander
 * from side and slot during Prepare, and SpawnDirectedAirstrikeScriptEvent uses that commander to
 * launch an airstrike toward the 'to' points.
 */
#region

using System;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Zones;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

#endregion

namespace meldefen.Regiments.MissionScript {
public abstract class ScriptEventBase : SceneBehaviour {
    public bool manualActivation;

    [Range(0, 5000)]
    public float delay;

    private MBTimer timer;

    public event Action EventFired;

    protected override void OnSceneSetUp() {
        base.OnSceneSetUp();
        
        Prepare();
    }


    protected override void OnScenePostSetUp() {
        base.OnScenePostSetUp();

        if(manualActivation) {
            return;
        }

        StartScriptEvent();

        // FireEvent is attached to the timer that StartScriptEvent just created; with a delay of 0
        // no timer is made and the event fires right away.
        if(delay > 0f && timer != null) {
            timer.TimerElapsed += FireEvent;
        } else {
            FireEvent();
        }
    }

    private void FireEvent() {
        EventFired?.Invoke();
        // Clearing subscribers makes EventFired a one-shot event.
        EventFired = null;
    }

    protected virtual void Prepare() { }

    /// <summary>
    /// Only OnScenePostSetUp raises EventFired, so starting a manually activated event through this
    /// method does not raise it.
    /// </summary>
    public virtual void StartScriptEvent() {
        if(delay <= 0f) {
            ExecuteScriptPayload();
        } else {
            timer = TimerManager.active.GetTimer(delay);
            timer.TimerElapsed += ExecuteScriptPayload;
        }
    }

    protected abstract void ExecuteScriptPayload();

    /// <summary>
    /// Removes the timer's handlers and stops it, so a pending payload cannot run after the scene
    /// unloads.
    /// </summary>
    protected override void OnSceneUnloading() {
        base.OnSceneUnloading();
        
        if(timer != null) {
            timer.ClearEvents();
            timer.Stop();
        }
    }
}

public abstract class SingleCmdrScriptEventBase : ScriptEventBase {
    public eSides side;
    public eCommanderSlots commanderSlot;

    protected Commander commander;

    /// <summary>
    /// Runs during scene setup, before the post-setup start, so commander is already set when the
    /// payload executes.
    /// </summary>
    protected override void Prepare() {
        commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
    }
}

[RequireComponent(typeof(FromToPointArray))]
public class SpawnDirectedAirstrikeScriptEvent : SingleCmdrScriptEventBase {
    public FromToPointArray parray { get; protected set; }

    public AirStrikeTacAidParameters tacAid;
    public bool overrideBuiltInDelay;

    protected override void Awake() {
        base.Awake();
        parray = GetComponent<FromToPointArray>();
    }

    protected void OnValidate() {
        parray = GetComponent<FromToPointArray>();
    }

    protected override void ExecuteScriptPayload() {
        // Targets a random spot in 'to'; through customSpawnPos, the strike comes in from a random
        // spot in 'from'.
        var taForTarget = (AirStrikeTacAidController)tacAid.SpawnTacAid(parray.to.rndWorldPos, commander);
        // The instant flag follows overrideBuiltInDelay.
        taForTarget.doInstant = overrideBuiltInDelay;

        taForTarget.hasCustomSpawnPos = true;
        taForTarget.customSpawnPos = parray.from.rndWorldPos;

        taForTarget.StartTacAid();
    }

    private void OnDrawGizmos() {
        if(parray == null || tacAid == null) {
            return;
        }

        parray.color = WPUtils.SideToColor(side);
        Visualizer.primitives(eVisType.Gizmo).Point(parray.to.worldPos, parray.color, 5f);
        GizmoText.DrawText(tacAid.name, parray.to.worldPos, parray.color, 8, 8f);
    }
}
}
