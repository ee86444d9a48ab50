/*
 * Launches one tactical aid for the event's commander at a random point of the single marker. The
 * inspector can make the aid skip its built-in delay and hide its target.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.TacAids;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.MissionScript {

    [RequireComponent(typeof (SinglePointArray))]
    public class SpawnTacAidScriptEvent : SingleCmdrScriptEventBase {
        public TacAidParametersBase tacAid;
        public bool overrideBuiltInDelay = false;
        public bool hideTarget = false;

        public SinglePointArray parray { get; protected set; }

        protected override void Awake() {
            base.Awake();
            parray = GetComponent<SinglePointArray>();
        }

        protected void OnValidate() {
            parray = GetComponent<SinglePointArray>();
        }

        protected override void ExecuteScriptPayload() {
            // Both flags are set on the spawned controller before StartTacAid, so they are in
            // place when it starts.
            AbstractTacAidController tacAidInst = tacAid.SpawnTacAid(parray.point.rndWorldPos, commander);
            tacAidInst.doInstant = overrideBuiltInDelay;
            tacAidInst.hideTarget = hideTarget;
            tacAidInst.StartTacAid();
        }

        private void OnDrawGizmos() {
            // Marks the exact marker point and the aid's name; the spawn itself uses rndWorldPos,
            // not worldPos.
            if (parray == null || tacAid == null) return;

            parray.color = WPUtils.SideToColor(side);
            Visualizer.primitives().Point(parray.point.worldPos, parray.color, 1f);

            GizmoText.DrawText(tacAid.name, parray.point.worldPos, parray.color);
        }
    }
}
