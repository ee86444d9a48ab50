/*
 * Gives a unit a pooled trench object placed just ahead of its hull. The trench is shown or hidden
 * to follow the platoon's trench state. Init builds the trench hidden, sets the forward offset
 * from the rig and subscribes to trench state changes and teleports. Both events re-place or hide
 * the trench. On death a shown trench is handed to a dead trench controller and kept; otherwise it
 * goes back to the pool.
 */
using UnityEngine;
using meldefen.Regiments.Units.Rigging;
namespace meldefen.Regiments.Units
{
    public class UnitTrench : UnitBaseClass
    {
        public UnitTrenchController trenchC { get; protected set; }
        Vector3 trenchOffset;
        MapDamageData mapDmgData;
        /// <summary>
        /// Instance ID of the trench prefab, used as the pool key when releasing the trench.
        /// </summary>
        int prefabID;

        public override void Init()
        {
            base.Init();

            // Static units use the static rig and every other archetype uses the land rig; both
            // casts throw if the rig is of another type.
            if (platoon.parameters.unitParameters.unitArchetype == UnitParameters.eUnitArchetype.Static)
            {
                var staticRig = (UnitStaticMPSVisualRig)platoon.parameters.unitParameters.visualRig;
                MakeTrench(staticRig.trenchPrefab);
                // Puts the trench past the hull front: hull half-length 2 and trenchOffset 0.5
                // give 2.8 units forward.
                trenchOffset = new Vector3(0, 0, staticRig.hullBounds.extents.z + staticRig.trenchOffset + 0.3f);
            }
            else
            {
                var landRig = (UnitLandMPSVisualRig)platoon.parameters.unitParameters.visualRig;
                MakeTrench(landRig.trenchPrefab);
                trenchOffset = new Vector3(0, 0, landRig.hullBounds.extents.z + landRig.trenchOffset + 0.3f);
            }

            mapDmgData = new MapDamageData(new MapDamageValues(0, 1, 1, 0), 23, false, false, false, false);

            platoon.trench.TrenchStateChanged += TrenchStateChangedHandler;
            // A teleport re-runs the state handler so a shown trench follows the unit to its new
            // spot.
            platoon.events.Teleported += TrenchStateChangedHandler;
        }

        public void OnDeath()
        {
            // Unsubscribes, and returns the trench to the pool if it is not being shown.
            OnDisable();

            if (trenchC != null && trenchC.isBeingShown)
            {
                var deadTrench = trenchC.gameObject.AddComponent<DeadTrenchDrawController>();
                trenchC.SetPermController(deadTrench);
            }

            // Clearing the reference stops a later OnDisable from releasing a trench that now
            // belongs to the dead trench controller.
            trenchC = null;
        }

        void OnDisable()
        {
            platoon.trench.TrenchStateChanged -= TrenchStateChangedHandler;
            platoon.events.Teleported -= TrenchStateChangedHandler;

            if (trenchC != null && !trenchC.isBeingShown)
            {
                // Only a hidden trench goes back to the pool; a shown one stays in the scene.
                PoolsManager.ReleaseInstance(prefabID, trenchC.gameObject);
            }
        }

        void MakeTrench(GameObject trenchPrefab)
        {
            prefabID = trenchPrefab.GetInstanceID();
            var trenchGO = PoolsManager.Instantiate(trenchPrefab);
            trenchC = trenchGO.GetComponent<UnitTrenchController>();
            trenchC.SetPermController(platoon.draw);
            // Starts inactive; it appears only through Show when the platoon's trench state
            // becomes Prepared.
            trenchC.gameObject.SetActive(false);
        }
        void TrenchStateChangedHandler(eTrenchState state)
        {
            TrenchStateChangedHandler();
        }
        void TrenchStateChangedHandler()
        {
            if (platoon.trench.state == eTrenchState.Prepared)
            {
                // The offset is rotated by the unit's heading, so the trench sits in front of the
                // unit whichever way it faces.
                trenchC.Show(unit.position + (unit.rotation * trenchOffset), unit.rotation);
                // Dig map damage is skipped during deployment.
                if (!GameQueries.isInDeployment)
                    SpottableMapDamage.Make(unit.position, mapDmgData, platoon);
            }
            else
            {
                trenchC.Hide();
            }
        }
    }
}
