/*
 * Builds a grid of units from UnitParameters at scene setup. Each unit's visual rig is cast to
 * UnitHeloMPSVisualRig and its template is spawned through ShowroomBase. The spawned unit gets its
 * own MPI updater, fed the shared camo and decal parameters, and a distance-checking draw
 * permissions controller. It is then fitted with the weapon models of its weapon rig before being
 * activated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    using Aircraft;
    using InstancedDrawers;
    using Units;
    using Units.Rigging;

    public class HeloShowroom : ShowroomBase
    {
        public List<UnitParameters> rigs;
        public CamoParameters camoParams;
        public DecalParameters decalParams;

        protected List<IndependentUnitMPIUpdater> mpis;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected override void Reload()
        {
            Clear();

            spawnedRigs = new List<GameObject>();
            mpis = new List<IndependentUnitMPIUpdater>();

            int rows = Mathf.CeilToInt((float)rigs.Count / objsPerRow);
            int prefabInd = 0;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < objsPerRow; c++)
                {
                    if (prefabInd >= rigs.Count)
                        break;
                    SpawnRig(rigs[prefabInd], r, c);

                    prefabInd++;
                }
            }
        }

        protected override void Clear()
        {
            base.Clear();

            // Guarded because Reload calls Clear before the first mpis list exists.
            if (mpis.IsNotNull())
                mpis.Clear();
        }


        void SpawnRig(UnitParameters unitParams, int row, int col)
        {
            // A visualRig of any other type throws InvalidCastException here.
            var rig = (UnitHeloMPSVisualRig)unitParams.visualRig;
            rig.UpgradeReadiness(true);

            // A null template throws after the readiness upgrade, stopping Reload with earlier
            // units left in place.
            if (rig.template == null)
                throw new UnityException("Showroom Exception: null template for " + unitParams.name);

            GameObject go = SpawnTemplate(rig.template, row, col);

            go.AddComponent<IndependentUnitMPIUpdater>().Init(unitParams.visualRig, camoParams, decalParams);
            // The controller is added to each spawned unit rather than required on the showroom
            // object.
            go.AddComponent<IndependentDrawPermissionsController>().doDistanceChecks = true;

            // All weapons of the rig are attached before SetActive, so the unit first appears with
            // its models in place.
            foreach (WeaponData weapon in unitParams.weaponRig.weapons)
                unitParams.weaponRig.AddModels(weapon, go);

            go.SetActive(true);
        }

        protected override Vector3 GetOffset(int row, int col)
        {
            return base.GetOffset(row, col) + Vector3.up * GLOBALS.TREETOP_FLY_LEVEL;
        }

        protected void OnDrawGizmos()
        {
            GizmoText.DrawText("HeloShowroom", transform.position, Color.white);

            DrawGizmos(rigs.Count);
        }
    }
}
