/*
 * Each frame this writes rotation-only matrices for a land vehicle's hull, chassis, turret,
 * cupola, weapons and radar into the shared skelArray of GPUSkeletonsManager.active. It writes
 * them to a block of seven slots chosen by the id the manager hands out on enable, and disabling
 * releases that id. Init must run first: it locates the part transforms through ModelPartMarker.
 * Update then builds each child matrix from its parent's, so the turret follows the hull, the
 * cupola follows the turret or hull, and the weapons and radar follow their mounts.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units
{
    public class LandGPUSkeletonController : MonoBehaviour
    {
        /// <summary>
        /// Update and OnDisable treat -1 as "no slot held" and skip all work.
        /// </summary>
        public int skelID = -1;

        [SerializeField]
        Transform hullTr, chassisTr, turretTr, cupolaTr, turrWpnTr, cupolaWpnTr, radarTr;

        private void OnEnable()
        {
            GPUSkeletonsManager.active.Register(out skelID);
        }

        private void OnDisable()
        {
            if (skelID != -1)
            {
                GPUSkeletonsManager.active.Unregister(skelID);
            }
        }

        public void Init()
        {
            hullTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.hull, true);
            chassisTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.chassis, true);
            turretTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.turret, true);
            cupolaTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.cupola, true);
            cupolaWpnTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.MG, true);
            turrWpnTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.mantlet, true);
            // The mantlet is preferred as the main-weapon pivot; the gun part is used only when
            // the model has no mantlet.
            if(turrWpnTr == null)
            {
                turrWpnTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.gun, true);
            }
            radarTr = ModelPartMarker.FindTransform(gameObject, ModelPart.eModelPart.radar, true);
        }

        private void Update()
        {
            if (skelID != -1)
            {
                GPUSkeletonsManager skelManager = GPUSkeletonsManager.active;
                // Seven matrices per skeleton.
                int arrayOffset = skelID * 7;

                // Slot layout per block: 0 hull, 1 chassis, 2 turret, 3 cupola, 4 radar, 5 turret
                // weapon, 6 cupola weapon. For example, skelID 3 writes indexes 21 through 27.
                Matrix4x4 hullMat = GetMatrix(hullTr);

                Matrix4x4 chassisMat = GetMatrix(chassisTr);

                skelManager.skelArray[arrayOffset] = hullMat;
                skelManager.skelArray[arrayOffset + 1] = chassisMat;

                // A missing part writes identity. When there is no turret, the cupola uses the
                // hull matrix as its parent.
                Matrix4x4 turrMat = turretTr == null ? Matrix4x4.identity : hullMat * GetMatrix(turretTr);
                Matrix4x4 cupolaMat = cupolaTr == null ? Matrix4x4.identity : (turretTr == null ? hullMat : turrMat) * GetMatrix(cupolaTr);

                skelManager.skelArray[arrayOffset + 2] = turrMat;
                skelManager.skelArray[arrayOffset + 3] = cupolaMat;

                // Here the weapon's own rotation is the left operand and the mount matrix the
                // right one. Matrix4x4 products depend on operand order, so swapping them changes
                // the result.
                skelManager.skelArray[arrayOffset + 5] = turrWpnTr == null ? Matrix4x4.identity : GetMatrix(turrWpnTr) * turrMat;
                skelManager.skelArray[arrayOffset + 6] = cupolaWpnTr == null ? Matrix4x4.identity : GetMatrix(cupolaWpnTr) * cupolaMat;

                // The radar is parented to turrMat, which is identity without a turret, so on a
                // turretless model the radar carries only its own rotation.
                skelManager.skelArray[arrayOffset + 4] = radarTr == null ? Matrix4x4.identity : turrMat * GetMatrix(radarTr);
            }
        }

        Matrix4x4 GetMatrix(Transform tr)
        {
            // Only localRotation is kept; translation is zero and scale is one, so part offsets
            // and scales never reach the array.
            return Matrix4x4.TRS(Vector3.zero, tr.localRotation, Vector3.one);
        }
    }
}
