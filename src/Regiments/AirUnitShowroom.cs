/*
 * Lays out one aircraft model per AirUnitVisualRig in a grid of showroom slots when the scene is
 * set up. Reload clears earlier spawns, walks the rigs row by row and spawns each planeModel
 * through the base SpawnTemplate. The overridden GetOffset raises every slot by
 * GLOBALS.TREETOP_FLY_LEVEL above the base layout.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    using Aircraft;
    using InstancedDrawers;

    [RequireComponent(typeof(IndependentDrawPermissionsController))]
    public class AirUnitShowroom : ShowroomBase
    {
        public List<AirUnitVisualRig> rigs;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected override void Reload()
        {
            Clear();

            spawnedRigs = new List<GameObject>();

            // Rows round up: 7 rigs with 3 per row give 3 rows, and the inner break stops the last
            // row after 1 rig.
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



        private void SpawnRig(AirUnitVisualRig rig, int row, int col)
        {
            // A rig without a planeModel throws and ends Reload there, and the rigs spawned before
            // it stay in place.
            if (rig.planeModel == null)
                throw new UnityException("Showroom Exception: null template for " + rig.name);

            GameObject go = SpawnTemplate(rig.planeModel, row, col);
            go.SetActive(true);
        }

        protected override Vector3 GetOffset(int row, int col)
        {
            return base.GetOffset(row, col) + Vector3.up * GLOBALS.TREETOP_FLY_LEVEL;
        }

        protected void OnDrawGizmos()
        {
            if (rigs == null)
                return;

            GizmoText.DrawText("AirUnitShowroom", transform.position, Color.white);

            DrawGizmos(rigs.Count);
        }
    }
}
