/*
 * A mission-script event that spawns one platoon for its commander at a random point of the 'from'
 * marker, facing the 'to' marker. Unless the platoon starts entrenched, it is ordered to move to a
 * random point of 'to'. Inspector fields fill a PlatoonConstructionData, some only when their
 * override flag is set, and the spawned platoon is kept in lastSpawnedInstance. Editor gizmos
 * label the spawn point with what will appear.
 */
using meldefen.Regiments.Platoons;
using Sirenix.OdinInspector;
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
    [RequireComponent(typeof (FromToPointArray))]
    public class SpawnPlatoonScriptEvent : SingleCmdrScriptEventBase {
        [SerializeField, UnityEngine.Range(1, 6)] public int unitCount = 4;
        [SerializeField, UnityEngine.Range(1, 6)] public int maxUnitCount = 4;
        [UnityEngine.Range(0f, 1f), Space(10)] public float ammo01 = 1f;
        [SerializeField] protected PlatoonParameters platoonParameters = null;
        public eVeterancy xpLevel;
        public eTrenchState trenchState;
        public bool spawnUnloaded = false;
        public ePltMode mode;
        public eFireMode fireMode;
        public bool DEBUG_disableAttacks;
        public bool overrideUnitCount = false;
        public bool overrideCamo = false;
        public CamoParameters camo;
        public DecalParameters decals;
        public FromToPointArray parray { get; protected set; }
        public PlatoonCore lastSpawnedInstance { get; protected set; }
        /// <summary>
        /// A carrier set to spawn unloaded yields the parameters of the platoon it carries. Both
        /// prewarming and construction read this property, so they always agree.
        /// </summary>
        public PlatoonParameters pltParamsToSpawn {
            get {
                if (isCarryPlt && spawnUnloaded) return platoonParameters.carryPlt;
                return platoonParameters;
            }
        }

        /// <summary>
        /// Null-safe, so the gizmo code can read pltParamsToSpawn before parameters are assigned.
        /// </summary>
        private bool isCarryPlt => platoonParameters != null && platoonParameters.isCarrier;

        protected override void Awake() {
            base.Awake();
            parray = GetComponent<FromToPointArray>();
        }

        /// <summary>
        /// Refreshes the cached marker in the editor, where Awake has not run, so the gizmos can
        /// draw.
        /// </summary>
        protected void OnValidate() {
            parray = GetComponent<FromToPointArray>();
        }

        protected override void ExecuteScriptPayload() {
            PlatoonConstructionData pcd = GetPCD();
            // Pools are warmed for the exact parameters about to be spawned, before the factory
            // call.
            PoolsManager.PrewarmPlatoon(pltParamsToSpawn, false);
            PlatoonCore pltInst = SpawnPlatoon(pcd);
            lastSpawnedInstance = pltInst;

            IssueCommand(pltInst);
        }

        protected virtual PlatoonConstructionData GetPCD() {
            Quaternion lookRot = WPUtils.LookRotation(parray.to.worldPos - parray.from.worldPos);
            PlatoonConstructionData pcd = new PlatoonConstructionData(pltParamsToSpawn, parray.from.rndWorldPos, lookRot);
            pcd.XPLvl.value = this.xpLevel;
            pcd.trenchState = trenchState;
            pcd.pltMode = mode;
            pcd.fireMode = fireMode;
            pcd.forceDisableAttacks = DEBUG_disableAttacks;


            // Only partial ammo is written; at the default of 1 the construction data keeps its
            // own value.
            if (ammo01 < 1) pcd.ammo01.value = ammo01;

            if (overrideCamo) {
                pcd.camoParams = camo;
                pcd.decalParams = decals;
            }
            // Without the override, the inspector unit counts are ignored and the construction
            // data keeps what it already had.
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
            // Entrenched platoons stay where they spawned.
            if (trenchState == eTrenchState.None) {
                platoon.ai.AddCommand(new MoveCommand(parray.to.rndWorldPos));
            }

        }

        protected void OnDrawGizmos() {
            if (parray == null || pltParamsToSpawn == null) return;

            parray.color = WPUtils.SideToColor(side) * 1.5f;
            GizmoText.DrawText(pltParamsToSpawn.name, parray.from.worldPos, parray.color, 8, 18);

            if (trenchState != eTrenchState.None) {
                GizmoText.DrawText(trenchState.ToString(), parray.from.worldPos, parray.color, 8, 8);
            }

            if (DEBUG_disableAttacks) {
                GizmoText.DrawText("No Attacks", parray.from.worldPos, parray.color, 8, 28);
            }

            if (spawnUnloaded) {
                GizmoText.DrawText("Unload", parray.from.worldPos, parray.color, 8, 38);
            }
        }
    }
}
