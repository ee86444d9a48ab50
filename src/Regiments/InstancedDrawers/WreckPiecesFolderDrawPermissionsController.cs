/*
 * Grants or refuses all drawing at once, ignoring what renderers request. Each scene update
 * measures the main camera's height above coarse terrain and allows drawing only while it is
 * within camHeightLimit.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class WreckPiecesFolderDrawPermissionsController : SceneBehaviour, IDrawPermissionsController
    {
        /// <summary>
        /// False until the first scene update, so nothing draws before then.
        /// </summary>
        private bool withinCam;
        public float camHeightLimit = 300f;

        public bool IsAllowed(UnitDrawPermissions udp)
        {
            return withinCam;
        }

        public bool IsAllowed(eUPRLODFlags lodMask)
        {
            return withinCam;
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            // Example: camera at y 450 over ground at 100 gives 350, above the 300 limit, so
            // drawing is refused.
            var distAboveGround = CameraMarkerManager.mainCamPos.y - MapHeightQueries.GetCoarseHeightAt(CameraMarkerManager.mainCamPos, onlyPositive: true);
            // A height exactly at the limit still counts as within.
            withinCam = distAboveGround <= camHeightLimit;
        }
    }
}
