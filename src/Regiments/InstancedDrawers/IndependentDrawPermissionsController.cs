/*
 * Decides whether renderers under one object may draw. A renderer's request passes only if its LOD
 * mask overlaps the current lodLevel and it asks for a model or outline that is switched on here.
 * When doDistanceChecks is set, each scene update sets lodLevel to LOD2 beyond dist from the main
 * camera and back to LOD0 within it.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    //One of these per platoon / UI wreck
    public class IndependentDrawPermissionsController : SceneBehaviour, IDrawPermissionsController
    {
        /// <summary>
        /// World-space distance, compared with Vector3.Distance to the main camera position; used
        /// only while doDistanceChecks is true.
        /// </summary>
        public float dist = 35f;
        //limit the amount of models drawn for an individual platoon by distance
        public bool doDistanceChecks = false;
        public bool drawOutlines = false;
        public bool drawIcons = false;
        public bool drawModels = true;
        public bool drawFootprints = false;
        public eUPRLODFlags lodLevel = eUPRLODFlags.LOD0;

        public bool IsAllowed(UnitDrawPermissions udp)
        {
            if (!IsAllowed(udp.lodMask))
                return false;

            // Icons and footprints play no part in this check; only the model and outline pairs
            // can grant permission.
            return (udp.allowModel && drawModels) || (udp.allowOutline && drawOutlines);
        }

        public bool IsAllowed(eUPRLODFlags lodMask)
        {
            // Bitwise overlap of flags: a mask holding LOD0 and LOD1 is refused once lodLevel
            // becomes LOD2, and a mask with no flags set is always refused.
            return (lodMask & lodLevel) != 0;
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            if (!doDistanceChecks)
                return;

            // Strictly greater, so a camera at exactly dist still gets LOD0.
            if (Vector3.Distance(transform.position, CameraMarkerManager.mainCamPos) > dist)
            {
                lodLevel = eUPRLODFlags.LOD2;
                return;
            }
            lodLevel = eUPRLODFlags.LOD0;
        }
    }
}
