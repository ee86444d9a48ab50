/*
 * Spawns a platoon taken from one of the active player's task-force stacks rather than from raw
 * parameters. It follows the same marker flow: spawn at a random 'from' point facing 'to', then
 * move to 'to' unless entrenched. The construction data records the task force, the stack, and the
 * stack's price as points invested.
 */
using meldefen.Regiments.Platoons;
using Sirenix.OdinInspector;
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
    [RequireComponent(typeof (FromToPointArray))]
    public class SpawnPlatoonStackScriptEvent : SingleCmdrScriptEventBase {
        [SerializeField, UnityEngine.Range(1, 6)] public int unitCount = 4;
        
        /// <summary>
        /// Indices into activePlayer.taskForces and that task force's pltStacks. The inspector
        /// ranges are the only bounds applied here, so the chosen entries must exist in the running
        /// game.
        /// </summary>
        [SerializeField, UnityEngine.Range(0, 3)] public int tfID;
        [SerializeField, UnityEngine.Range(0, 24)] public int stackID;
        public eTrenchState trenchState;
        public ePltMode mode;
        public bool DEBUG_disableAttacks;
        public bool overrideUnitCount = false;
        public FromToPointArray parray { get; protected set; }
        public PlatoonCore lastSpawnedInstance { get; protected set; }

        protected override void Awake() {
            base.Awake();
            parray = GetComponent<FromToPointArray>();
        }

        protected void OnValidate() {
            parray = GetComponent<FromToPointArray>();
        }

        protected override void ExecuteScriptPayload() {
            PlatoonConstructionData pcd = GetPCD();
            // No pool prewarm comes before this spawn, unlike the parameter-based spawn event.
            PlatoonCore pltInst = SpawnPlatoon(pcd);
            lastSpawnedInstance = pltInst;

            IssueCommand(pltInst);
        }

        protected virtual PlatoonConstructionData GetPCD() {
            StackBase stack = GameQueries.activePlayer.taskForces[tfID].pltStacks[stackID];
            Quaternion lookRot = WPUtils.LookRotation(parray.to.worldPos - parray.from.worldPos);
            PlatoonConstructionData pcd = new PlatoonConstructionData(stack.pltParameters, parray.from.rndWorldPos, lookRot);
            pcd.taskForce = GameQueries.activePlayer.taskForces[tfID];

            pcd.pltStack = stack;
            pcd.pointsInvested = stack.price;
            pcd.trenchState = trenchState;
            pcd.pltMode = mode;
            pcd.forceDisableAttacks = DEBUG_disableAttacks;

            // Only the unit count can be overridden; this event has no max-count field.
            if (overrideUnitCount) pcd.unitCount.value = unitCount;

            return pcd;
        }

        protected virtual PlatoonCore SpawnPlatoon(PlatoonConstructionData pcd) {
            return commander.platoonFactory.SpawnPlatoon(pcd);
        }

        protected virtual void IssueCommand(PlatoonCore platoon) {
            // Only a platoon with no trench state gets a move order toward a random 'to' point.
            if (trenchState == eTrenchState.None) {
                platoon.ai.AddCommand(new MoveCommand(parray.to.rndWorldPos));
            }

        }

        protected void OnDrawGizmos() {
            if (parray == null) return;

            parray.color = WPUtils.SideToColor(side) * 1.5f;
            // The label shows the indices, because the stack itself is only looked up at run time.
            GizmoText.DrawText($"Stack: TF{tfID} + #{stackID}", parray.from.worldPos, parray.color, 8, 18);

            if (trenchState != eTrenchState.None) {
                GizmoText.DrawText(trenchState.ToString(), parray.from.worldPos, parray.color, 8, 8);
            }

            if (DEBUG_disableAttacks) {
                GizmoText.DrawText("No Attacks", parray.from.worldPos, parray.color, 8, 28);
            }
        }
    }
}
