/*
 * Drives the instanced icon and footprint drawing for one platoon. The constructor builds the
 * renderers from the unit visual rig. Update copies the platoon's draw flags into each renderer's
 * allowUpdates and must be called by the owner. OnDestroy raises Destroyed so both renderers drop
 * their pre-draw callbacks. Helicopter platoons get no footprint renderer.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.InstancedDrawers
{
    /// <summary>
    /// Handles instancing the wreck and/or icons of a platoon.
    /// </summary>
    public class PlatoonUtilityDrawer
    {
        protected UnitTRSRenderer iconDrawer;
        protected UnitIconMPIUpdater iconMPI;

        protected PlatoonTRSRenderer footprintDrawer;
        protected FootprintMPIUpdater footprintMPI;

        protected PlatoonCore platoon;
        protected Camera mainCam;

        /// <summary>
        /// Raised once by OnDestroy; each renderer created in Init subscribes in its constructor.
        /// </summary>
        public event System.Action Destroyed;

        public PlatoonUtilityDrawer(PlatoonCore platoon)
        {
            this.platoon = platoon;
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            Init(platoon.parameters.unitParameters.visualRig);
        }

        /// <summary>
        /// footprintDrawer is null for helicopter platoons, so its flag is only copied when one
        /// exists.
        /// </summary>
        public void Update()
        {
            //disable footprint drawer if mounted on helicopter
            if(!platoon.parameters.isHelicopter)
                footprintDrawer.allowUpdates = platoon.draw.drawFootprints;
            iconDrawer.allowUpdates = platoon.draw.drawIcons;
        }

        public void OnDestroy()
        {
            Destroyed?.Invoke();
            // Clearing subscribers means a second OnDestroy call unregisters nothing twice.
            Destroyed = null;
        }

        protected virtual void Init(UnitVisualRigBase visualRig)
        {
            iconMPI = new UnitIconMPIUpdater(platoon);
            // The icon reuses the footprint mesh with the icon material, drawn for the worldspace
            // UI camera.
            var iconDD = new DrawData(visualRig.footprintMesh, visualRig.unitIconMaterial, GLOBALS.LAYER_WORLDSPACE_GUI_BIT_OFFSET, 0, false, false, eCameraMarkers.WorldspaceUI);
            // One icon per unit, placed at that unit's position and rotation; the same updater
            // serves every unit.
            iconDrawer = new UnitTRSRenderer(this, platoon, iconDD, (unit) => this.iconMPI, unit => GetIconTRS(unit));

            //dont register footprint drawer if attached to a helicopter
            if (!platoon.parameters.isHelicopter)
            {
                footprintMPI = new FootprintMPIUpdater(platoon);
                var footprintDD = new DrawData(visualRig.footprintMesh, visualRig.fooprintMaterial, GLOBALS.LAYER_WORLDSPACE_GUI_BIT_OFFSET, 0, false, false, eCameraMarkers.WorldspaceUI);
                // A single footprint instance for the platoon as a whole.
                footprintDrawer = new PlatoonTRSRenderer(this, platoon, footprintDD, () => this.footprintMPI, () => FootprintTRSProcess());
            }
        }


        //instanced draw calls
        protected Matrix4x4 GetIconTRS(UnitCore unit)
        {
            return Matrix4x4.TRS(unit.position, unit.rotation, Vector3.one);
        }

        protected Matrix4x4 FootprintTRSProcess()
        {
            // Facing is normalized before use, since Matrix4x4.TRS expects a unit quaternion.
            var rot = platoon.facingRotation.GetNormalized();
            var trs = Matrix4x4.TRS(platoon.position, rot, Vector3.one);
            // Rebuilds the matrix with the scale multiplied by twice the formation width; a width
            // of 10 scales every axis by 20.
            trs = Matrix4x4.TRS(trs._T(), trs._R(), trs._S() * (platoon.parameters.formationWidth * 2f));
            return trs;
        }
    }
}
