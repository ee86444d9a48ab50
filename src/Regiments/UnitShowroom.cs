/*
 * Spawns a grid of land unit visual rigs for inspection, poses their turrets and guns at fixed
 * angles, and applies camo and decals. Reload clears the previous set and recreates the tracking
 * lists. It then spawns each rig through the base class grid, collecting turret and gun parts
 * found by label, and finally rotates those parts. ReloadRigs first asks the rigging manager to
 * reload its rigs before rebuilding. Each spawned model also gets an MPI updater and a draw
 * permission controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments
{
    public class UnitShowroom : ShowroomBase
    {
        [BoxGroup("Unit")]
        public CamoParameters camoParams;
        [BoxGroup("Unit")]
        public DecalParameters decalParams;

        [BoxGroup("Rig")]
        public float turretRot = 33f;
        [BoxGroup("Rig")]
        public float gunElevation = 15f;
        [BoxGroup("Rig")]
        public bool doLODDistanceChecks = true;

        public List<UnitLandMPSVisualRig> rigs;

        protected List<IndependentUnitMPIUpdater> mpis;
        protected List<GameObject> guns;
        protected List<GameObject> turrets;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected override void Reload()
        {
            Clear();

            // All four lists are replaced after Clear, so SpawnTemplate and the part searches have
            // lists to add to.
            spawnedRigs = new List<GameObject>();
            mpis = new List<IndependentUnitMPIUpdater>();
            guns = new List<GameObject>();
            turrets = new List<GameObject>();

            // Spawn units
            int rowCount = Mathf.CeilToInt((float)rigs.Count / (float)objsPerRow);

            int i = 0;
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < objsPerRow; c++)
                {
                    if (i >= rigs.Count) { break; }

                    // Example: 23 rigs at 10 per row fill rows 0 and 1 and put 3 in row 2.
                    SpawnRig(rigs[i++], r, c);
                }
            }

            UpdateRotations();
        }

        protected virtual void ReloadRigs()
        {
            UnitRiggingManager.active.ReloadRigs();
            Reload();
        }

        private void UpdateRotations()
        {
            // Outside play mode the parts keep their authored rotations.
            if (!Application.isPlaying) { return; }

            for (int i = 0; i < turrets.Count; i++)
            {
                // The yaw is set on localRotation, so it is relative to the part's parent rather
                // than to the world.
                turrets[i].transform.localRotation = Quaternion.Euler(0, turretRot, 0);
            }

            for (int i = 0; i < guns.Count; i++)
            {
                // In Unity a negative x rotation tilts a part upward, so a positive gunElevation
                // raises the barrel.
                guns[i].transform.localRotation = Quaternion.Euler(-gunElevation, 0, 0);
            }
        }

        protected override void Clear()
        {
            base.Clear();
            // These lists are null before the first Reload, hence the checks. They are only
            // emptied here; the objects are destroyed through base.Clear.
            if (NullChecks.isNotNull(mpis)) { mpis.Clear(); }
            if (NullChecks.isNotNull(guns)) { guns.Clear(); }
            if (NullChecks.isNotNull(turrets)) { turrets.Clear(); }
        }

        private void SpawnRig(UnitLandMPSVisualRig rig, int row, int col)
        {
            rig.UpgradeReadiness(true);
            // A rig with no template throws, which stops Reload partway with the earlier rigs
            // already spawned.
            if (rig.template == null) { throw new UnityException("Showroom Exception: " + "null template for " + rig.name); }

            GameObject model = SpawnTemplate(rig.template, row, col);

            // Add crew if specified in rig
            if (rig.defaultCrewRig != null)
            {
                meldefen.Regiments.Units.Rigging.RigUtils.AddCrew(model, rig.defaultCrewRig);
            }

            // Find guns articulation points
            if (rig.addGunElevation)
            {
                // Guns are collected only when the rig asks for elevation, while turrets are
                // collected for every rig.
                FindGuns(model);
            }

            // Find turrets articulation points
            FindTurrets(model);

            // MPI updater, responsible for upgrading decal and camo
            var mpiUpdater = model.AddComponent<IndependentUnitMPIUpdater>();
            // Receives the rig together with the showroom's shared camo and decal parameters, so
            // every unit uses the same camo and decals.
            mpiUpdater.Init(rig, camoParams, decalParams);
            
            var drawControl = model.AddComponent<meldefen.Regiments.InstancedDrawers.IndependentDrawPermissionsController>();
            // Copies the showroom's LOD distance check setting onto each model.
            drawControl.doDistanceChecks = doLODDistanceChecks;
            model.SetActive(true);
        }

        private void FindGuns(GameObject inst)
        {
            // Find guns articulation points
            var mantlets = ModelPart.FindGOs(ModelPart.mantlet, inst);

            // Search for alternative "gun" label if no mantlet found
            if (mantlets.IsNullOrEmpty())
            {
                // If no mantlet-labelled part exists, parts labelled as gun are used instead.
                // Machine guns are added in either case.
                mantlets = ModelPart.FindGOs(ModelPart.gun, inst);
            }

            guns.AddRange(mantlets);

            guns.AddRange(ModelPart.FindGOs(ModelPart.MG, inst));
        }

        private void FindTurrets(GameObject inst)
        {
            turrets.AddRange(ModelPart.FindGOs(ModelPart.cupola, inst));
            turrets.AddRange(ModelPart.FindGOs(ModelPart.turret, inst));
        }

        protected void OnDrawGizmos()
        {
            GizmoText.DrawText("UnitShowroom", transform.position, Color.white, fontSize: 12);
            // The grid size comes from the rigs list, not from what was actually spawned.
            DrawGizmos(rigs.Count);
        }
    }
}
