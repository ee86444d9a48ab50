/*
 * Draws instanced copies of one mesh and material at a list of transforms, also running in edit
 * mode. Init builds the draw data and starts an empty transform list that AddTRS fills. On Start
 * in play mode it requires at least one transform and looks up a permission controller and an MPI
 * updater among its parents, and reparenting repeats that search. Each pre-draw callback adds one
 * instance per transform unless the renderer is disabled, force-hidden or refused by the
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [ExecuteInEditMode]
    public class UnitPartRenderer : RendererBase
    {
        [SerializeField]
        protected UnitDrawPermissions permissions;
        protected IDrawPermissionsController permController;
        /// <summary>
        /// Cached so the per-frame check avoids re-testing the interface reference.
        /// </summary>
        protected bool foundPermController;

        protected IMPIUpdater mpiUpdater;
        protected bool foundMPIUpdater;

        public void Init(UnitDrawPermissions permissions, int layer, Mesh mesh, Material mat, int subMeshID = 0, bool doMotionPass = false)
        {
            drawData = new DrawData(mesh, mat, layer, subMeshID, true, true, eCameraMarkers.Main);
            drawData.doMotionPass = doMotionPass;
            SetPermissions(permissions);
            // Replaces any list, so transforms must be added after Init.
            transforms = new List<Transform>();
        }

        public void SetPermController(IDrawPermissionsController permController)
        {
            this.permController = permController;
            foundPermController = this.permController.IsNotNull();
        }

        public void SetPermissions(UnitDrawPermissions perms)
        {
            this.permissions = perms;
        }

        public void AddTRS(Transform transform)
        {
            this.transforms.Add(transform);
        }

        public void Recache(bool forceSearch = false)
        {
            //if force searching, we force search the mpiUpdater as well
            if (forceSearch)
                foundMPIUpdater = false;

            // Without forcing, only a missing controller is searched for; one set through
            // SetPermController is kept.
            if (forceSearch || permController.IsNull())
            {
                permController = GetComponentInParent<IDrawPermissionsController>();
                foundPermController = this.permController.IsNotNull();
            }

            if (forceSearch || mpiUpdater.IsNull())
            {
                mpiUpdater = GetComponentInParent<IMPIUpdater>();
                // The flag is only ever set here; it is cleared only by a forced search.
                if (mpiUpdater.isNotNull())
                    foundMPIUpdater = true;
            }
        }

        protected override void Start()
        {
            base.Start();
            if (!Application.isPlaying) return;

            // Throws when no transforms were added before Start.
            if (transforms.IsNullOrEmpty()) throw new UnityException($"UPRException: No transforms supplied");

            Recache(false);
        }

        protected void OnTransformParentChanged()
        {
            Recache(true);
        }

        protected override void RegisterDrawData()
        {
            drawBatch = DrawManager.active.Register(drawData, (() => new UnitMaterialPropertyItemArray(128)), 0);
            hasDrawBatch = true;
        }

        protected override void PreDrawUpdateHandler()
        {
            if (!isEnabled || forceHide) return;
            // With no controller found, drawing is always allowed.
            if (foundPermController && !permController.IsAllowed(permissions)) return;

            base.PreDrawUpdateHandler();

            for (int i = 0; i < transforms.Count; i++)
            {
                // World matrices are read every frame, so instances follow moving transforms.
                drawBatch.Add(transforms[i].localToWorldMatrix, mpiUpdater, foundMPIUpdater);
            }
        }
    }
}
