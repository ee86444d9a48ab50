/*
 * Lets a dead trench be drawn only while it is within 1250·GLOBALS.LODMult of the main camera. The
 * distance is rechecked every Update. Either global rendering override refuses drawing regardless
 * of distance.
 */
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class DeadTrenchDrawController : MonoBehaviour, IDrawPermissionsController
    {
        protected Transform mainCamTr;

        /// <summary>
        /// Base draw distance; for example, with LODMult 0.5 the cutoff is 625.
        /// </summary>
        protected const float drawDist = 1250f;

        private bool isDrawing;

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

            return true;
        }

        /// <summary>
        /// Ignores the mask; the answer depends only on the distance test.
        /// </summary>
        public bool IsAllowed(eUPRLODFlags lodMask)
        {
            return isDrawing;
        }

        public void Start()
        {
            mainCamTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main, allowFail: true).transform;
            // Running Update here sets isDrawing before the first frame's permission query.
            Update();
        }

        private void Update()
        {
            float camDist = Vector3.Distance(this.transform.position, mainCamTr.position);
            isDrawing = camDist <= (drawDist * GLOBALS.LODMult);
        }
    }
}
