/*
 * Chooses a LOD band for a dead unit from its distance to the main camera every Update. IsAllowed
 * grants drawing only when the requested LOD mask matches the current band and the model is
 * allowed. Start enables model drawing only, and OnDisable turns it off; Start does not run again,
 * so a re-enabled component keeps refusing. Helicopters never drop to None.
 */
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class DeadUnitDrawController : MonoBehaviour, IDrawPermissionsController
    {
        protected Transform mainCamTr;

        protected const float lodLevel0 = 50f;
        protected const float lodLevel1 = 300f;
        protected const float lodLevel2 = 1250f;

        public bool isHelo;

        public bool drawModels { get; protected set; }
        public bool drawOutlines { get; protected set; }
        public bool drawIcons { get; protected set; }
        public bool drawFootprints { get; protected set; }

        public eUPRLODFlags lodLevel { get; protected set; }

        public bool IsAllowed(UnitDrawPermissions udp)
        {
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF || RENDERINGOVERRIDES.DISABLE_ALL_PRESENTATIONS)
            {
                return false;
            }

            if (!(IsAllowed(udp.lodMask)))
            {
                return false;
            }

            // drawOutlines is only ever set to false here, so in practice this needs allowModel
            // together with drawModels.
            return (udp.allowModel && this.drawModels) || (udp.allowOutline && drawOutlines);
        }

        public bool IsAllowed(eUPRLODFlags lodMask)
        {
            // True only when the requested mask shares a bit with the current LOD flag.
            return ((lodMask & lodLevel) != 0);
        }

        public void Start()
        {
            mainCamTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main, allowFail: true).transform;

            this.drawModels = true;

            this.drawFootprints = false;
            this.drawOutlines = false;
            this.drawIcons = false;

            Update();
        }

        private void OnDisable()
        {
            this.drawModels = false;

            this.drawFootprints = false;
            this.drawOutlines = false;
            this.drawIcons = false;
        }

        private void Update()
        {
            float camDist = Vector3.Distance(this.transform.position, mainCamTr.position);
            this.lodLevel = UpdateLODLevel(camDist);
        }

        /// <summary>
        /// Bands use strict "greater than": 40 or exactly 50 gives LOD0, 200 gives LOD1, 800 gives
        /// LOD2, and 2000 gives None, or LOD2 for a helicopter.
        /// </summary>
        private eUPRLODFlags UpdateLODLevel(float camDist)
        {
            if (camDist > lodLevel2 && !isHelo)
            {
                return eUPRLODFlags.None;
            }
            else if (camDist > lodLevel1)
            {
                return eUPRLODFlags.LOD2;
            }
            else if (camDist > lodLevel0)
            {
                return eUPRLODFlags.LOD1;
            }

            return eUPRLODFlags.LOD0;
        }
    }
}
