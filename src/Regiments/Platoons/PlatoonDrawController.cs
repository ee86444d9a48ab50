/*
 * Decides each frame whether a platoon's models, outlines, icons and footprints are drawn and at
 * which LOD band. Callers check these decisions through IsAllowed. Update first culls through a
 * global override, visibility to the player and a camera frustum test. It then sets the LOD from
 * camera distance and picks full, type-only or no drawing from side, identification and deployment
 * phase. The utility drawer is created in OnCustomSpawnInit, ticked in every Update and destroyed
 * on disable or platoon removal.
 */
using meldefen.Regiments.Cameras;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonDrawController : PlatoonBaseClass, IDrawPermissionsController
    {
        protected PlatoonUtilityDrawer utilDrawer;

        public bool drawModels;
        public bool drawOutlines;
        public bool drawIcons;
        public bool drawFootprints;
        public eUPRLODFlags lodLevel;
        public float pltCamDist;

        public const float modelDrawDist = 1250f;
        public const float heloDrawDist = 2000f;

        public const float lodLevel0 = 175f;
        public const float lodLevel1 = 300f;
        public const float lodLevel2 = 1250f;

        protected Camera mainCam;

        private bool cachedMoveStatus;

        public void OnCustomSpawnInit()
        {
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            utilDrawer = new PlatoonUtilityDrawer(platoon);
            // Runs one update at once, so the flags are valid before the first frame.
            Update();
        }
        public bool IsAllowed(UnitDrawPermissions udp)
        {
            // At least one of model or outline must be both permitted by the request and enabled
            // here. The LOD mask must overlap the current band. Static-only requests are refused
            // while the platoon moves, judged by the movement status from the last update.
            if ((!udp.allowModel || !drawModels) && (!udp.allowOutline || !drawOutlines)) return false;
            if (!IsAllowed(udp.lodMask)) return false;
            if (udp.onlyStatic && cachedMoveStatus) return false;
            return true;
        }
        public bool IsAllowed(eUPRLODFlags lodMask)
        {
            // The mask and the current band are bit flags, so any shared bit allows drawing.
            return (lodMask & lodLevel) != 0;
        }
        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            // The base handler runs first, and the utility drawer is torn down only when the
            // removed platoon is this one.
            if (!IsEventApplicable(plt)) return;
            utilDrawer.OnDestroy();
        }
        void OnDisable()
        {
            DrawNone();
            // The utility drawer is null until OnCustomSpawnInit has run.
            if (utilDrawer != null) utilDrawer.OnDestroy();
        }

        private void Update()
        {
            UpdateDrawPermissions();
            // The utility drawer is ticked even when the platoon was culled above.
            utilDrawer.Update();
        }
        void UpdateDrawPermissions()
        {
            cachedMoveStatus = status.movementStatus.isActive;

            //Hide everything when all presentations are disabled
            if (RENDERINGOVERRIDES.DISABLE_ALL_PRESENTATIONS)
            {
                DrawNone();
                return;
            }

            //Cull if not visible or outside camera's frustrum 
            Bounds bounds = new Bounds(platoon.position, new Vector3(200, 500, 200));
            if (!platoon.IsVisibleToPlr() || !CameraControlManager.active.CheckFrustrum(bounds))
            {
                DrawNone();
                return;
            }

            //LOD
            float camHeightMult = Mathf.Lerp(0.5f, 1f, Mathf.InverseLerp(10f, 150f, mainCam.transform.position.y));
            // The distance runs from the flattened platoon position to the camera's full 3D
            // position, so camera height adds to it.
            pltCamDist = Vector3.Distance(this.platoon.positionXZ, mainCam.transform.position);
            lodLevel = UpdateLODLevel(pltCamDist, camHeightMult);

            //Draw everything when all presentations are forced visible
            if (GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE)
            {
                DrawFull();
                return;
            }

            //Control drawing based on display conditions
            var ident = platoon.status.identifiedStatus.ident;
            // Outside deployment, friendly or fully identified platoons are drawn in full. During
            // deployment, friendly platoons get type-only drawing. Type identification also gets
            // type-only drawing, and no identification hides the platoon. Any other combination
            // reaches the exception.
            if (!GameQueries.isInDeployment)
            {
                if (platoon.side == GameQueries.activePlayer.side || ident == eIdentification.Full)
                {
                    DrawFull();
                    return;
                }
            }
            if (ident == eIdentification.Type || (platoon.side == GameQueries.activePlayer.side && GameQueries.isInDeployment))
            {
                DrawType();
                return;
            }
            if (ident == eIdentification.None)
            {
                DrawNone();
                return;
            }

            throw new UnityException("Unhandled Platoon Draw State");
        }
        eUPRLODFlags UpdateLODLevel(float camDist, float camHeightMult)
        {
            if (RENDERINGOVERRIDES.FORCE_LOD) return RENDERINGOVERRIDES.LOD;

            // Only the full cull distance uses the height factor; the LOD bands ignore it, e.g. at
            // LODMult 1: above 1250 (2000 for helicopters) none, 300–1250 LOD2, 175–300 LOD1, below LOD0.
            if (camDist > (parameters.isHelicopter ? heloDrawDist : modelDrawDist) * GLOBALS.LODMult * camHeightMult) return eUPRLODFlags.None;
            else if (camDist > lodLevel1 * GLOBALS.LODMult) return eUPRLODFlags.LOD2;
            else if (camDist > lodLevel0 * GLOBALS.LODMult) return eUPRLODFlags.LOD1;
            else return eUPRLODFlags.LOD0;
        }
        private void DrawFull()
        {
            var isRetreating = mode.currentMode == ePltMode.Retreat;
            // Models appear only within the unscaled draw distance and never in
            // ultra-low-definition mode. Retreating platoons lose their icons and footprints, and
            // helicopters never get footprints.
            drawModels = !RENDERINGOVERRIDES.ULTRA_LOW_DEF && (pltCamDist < (parameters.isHelicopter ? heloDrawDist : modelDrawDist));
            drawOutlines = false;
            drawIcons = !isRetreating;
            drawFootprints = !parameters.isHelicopter && !isRetreating;
        }
        private void DrawType()
        {
            var isRetreating = mode.currentMode == ePltMode.Retreat;
            drawModels = false;
            // Same as DrawFull, except that outlines replace models.
            drawOutlines = !RENDERINGOVERRIDES.ULTRA_LOW_DEF && (pltCamDist < (parameters.isHelicopter ? heloDrawDist : modelDrawDist));
            drawIcons = !isRetreating;
            drawFootprints = !parameters.isHelicopter && !isRetreating;
        }
        private void DrawNone()
        {
            drawModels = false;
            drawOutlines = false;
            drawIcons = false;
            drawFootprints = false;
            // Clears the LOD band as well as every flag, unlike DrawFull and DrawType, which keep
            // the computed band.
            lodLevel = eUPRLODFlags.None;
        }

        private void OnDrawGizmos()
        {
            GizmoText.DrawText("LOD: " + lodLevel.ToString(), positionXZ, Color.green, 12, 36f);
            GizmoText.DrawText("Model: " + drawModels.ToString(), positionXZ, Color.green, 12, 24f);
        }
    }
}
