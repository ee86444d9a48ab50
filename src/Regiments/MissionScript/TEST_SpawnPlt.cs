/*
 * A test spawn event that builds and spawns one platoon much like the regular spawn event, but
 * starts itself during scene setup. It prepares, then fires at once unless manualActivation is
 * set. It has no carrier unloading, so the configured parameters are always the ones prewarmed and
 * spawned. It faces the platoon with Unity's Quaternion.LookRotation directly.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Mapping.GPPoints;

namespace meldefen.Regiments.MissionScript {
    [RequireComponent(typeof (FromToPointArray))]
    public class TEST_SpawnPlt : SingleCmdrScriptEventBase {
        [Range(1, 6)] public int unitCount = 4;
        [Range(1, 6)] public int maxUnitCount = 4;
        [Range(0f, 1f), Space(10)] public float ammo01 = 1f;
        public PlatoonParameters platoonParameters = null;
        public eVeterancy xpLevel;
        public eTrenchState trenchState;
        public ePltMode mode;
        public eFireMode fireMode;
        public bool DEBUG_disableAttacks;
        public bool overrideUnitCount = false;
        public bool overrideCamo = false;
        public CamoParameters camo;
        public DecalParameters decals;
        public FromToPointArray parray { get; protected set; }
        public PlatoonCore lastSpawnedInstance { get; protected set; }

        
        protected override void Awake() {
            base.Awake();
            parray = GetComponent<FromToPointArray>();
        }
        
        protected void OnValidate() {
            parray = GetComponent<FromToPointArray>();
        }

        /// <summary>
        /// Starting here rather than in post-setup makes the spawn happen earlier in the scene's
        /// start-up sequence.
        /// </summary>
        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            Prepare();
            if (manualActivation) return;

            StartScriptEvent();
        }

        /// <summary>
        /// The empty override replaces the base post-setup behaviour, so nothing from the base runs
        /// at that stage.
        /// </summary>
        protected override void OnScenePostSetUp() {}

        protected override void ExecuteScriptPayload() {
            PlatoonConstructionData pcd = GetPCD();
            PoolsManager.PrewarmPlatoon(platoonParameters, false);
            PlatoonCore pltInst = SpawnPlatoon(pcd);
            lastSpawnedInstance = pltInst;
            
            IssueCommand(pltInst);
        }

        protected virtual PlatoonConstructionData GetPCD() {
            // If 'from' and 'to' share a position, the direction is zero and Unity logs a zero
            // look-rotation message.
            Quaternion lookRot = Quaternion.LookRotation(parray.to.worldPos - parray.from.worldPos);
            PlatoonConstructionData pcd = new PlatoonConstructionData(platoonParameters, parray.from.rndWorldPos, lookRot);
            pcd.XPLvl.value = this.xpLevel;
            pcd.trenchState = trenchState;
            pcd.pltMode = mode;
            pcd.fireMode = fireMode;
            pcd.forceDisableAttacks = DEBUG_disableAttacks;

            // Ammo is overridden only when set below full.
            if (ammo01 < 1) pcd.ammo01.value = ammo01;

            if (overrideCamo) {
                pcd.camoParams = camo;
                pcd.decalParams = decals;
            }
            // Both counts are written only under the override flag; otherwise the construction
            // data keeps its own.
            if (overrideUnitCount) {
                pcd.unitCount.value = unitCount;
                pcd.maxUnitCount.value = maxUnitCount;
            }
            return pcd;
        }

        protected virtual PlatoonCore SpawnPlatoon(PlatoonConstructionData pcd) {
            return commander.platoonFactory.SpawnPlatoon(pcd);
        }

        protected virtual void IssueCommand(PlatoonCore platoon) {
            // Only non-entrenched platoons get the move order to a random point of 'to'.
            if (trenchState == eTrenchState.None) {
                platoon.ai.AddCommand(new MoveCommand(parray.to.rndWorldPos));
            }

        }

        protected void OnDrawGizmos() {
            // Skips drawing until both the marker component and the parameters exist, for example
            // right after the component is added.
            if (parray == null || platoonParameters == null) return;

            parray.color = WPUtils.SideToColor(side) * 1.5f;
            GizmoText.DrawText(platoonParameters.name, parray.from.worldPos, parray.color, 8, 18);
            
            if (trenchState != eTrenchState.None) {
                GizmoText.DrawText(trenchState.ToString(), parray.from.worldPos, parray.color, 8, 8);
            }

            if (DEBUG_disableAttacks) {
                GizmoText.DrawText("No Attacks", parray.from.worldPos, parray.color, 8, 28);
            }
        }

    }
}
