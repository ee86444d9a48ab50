/*
 * Draws one instanced copy of a mesh at its own transform through TRADrawManager. Rather than
 * adding matrices each frame, it registers the transform with a batch once and gets a slot id, and
 * each pre-draw callback only updates that slot's visibility and instance data. Registration is
 * lazy: the first callback registers, and when the manager clears its records the batch is dropped
 * so the next callback registers again. OnEnable subscribes the callbacks only when the draw data
 * has a mesh and a material, and OnDisable unsubscribes and releases the slot. The permission
 * controller and MPI updater are found among the parents on Start and again after reparenting.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class UnitTRARenderer : SceneBehaviour
    {
        public DrawData drawData;
        /// <summary>
        /// Not serialized, so no batch reference is saved with the object.
        /// </summary>
        [NonSerialized]
        public TRADrawBatch drawBatch;
        /// <summary>
        /// Slot id inside drawBatch, set by Register.
        /// </summary>
        public int drawBatchID;

        [Space(3)]
        public bool debugDraw;
        [HideInInspector]
        public bool forceHide;
        protected bool isEnabled;
        protected bool hasDrawBatch;
        [SerializeField]
        protected UnitDrawPermissions permissions;
        protected IDrawPermissionsController permController;
        protected bool foundPermController;

        protected IMPIUpdater mpiUpdater;
        protected bool foundMPIUpdater;

        protected int FAId_1;
        protected int FAId_2;
        /// <summary>
        /// True only when draw data, its mesh and its material are all set.
        /// </summary>
        protected bool isDrawDataReady => drawData.isNotNull() && drawData.mesh.isNotNull() && drawData.material.isNotNull();

        //UnitPartRenderers UPRs DO handle some kind of update (not SceneUpdate() based), but it's not
        //in Update() or FixedUpdate(), so they don't get the benefit of checking if these functions
        //are overridden in a descendant class (a speed up if all scripts descendant of SceneBehaviour 
        //are being checked). They are intercepted here.
        public override bool IS_UPDATE_RECEIVER => false;

        protected override void Start()
        {
            base.Start();
            if (!Application.isPlaying) return;
            Recache(false);
        }

        protected void OnTransformParentChanged()
        {
            Recache(true);
        }

        protected virtual void OnEnable()
        {
            this.isEnabled = true;
            // If the draw data is not ready here, no callbacks are registered, and calling Init
            // later does not register them until the next enable.
            if (!isDrawDataReady) return;
            TRADrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
            TRADrawManager.active.RegisterClear(RecordsClearedHandler, out FAId_2);
        }

        protected virtual void OnDisable()
        {
            this.isEnabled = false;
            TRADrawManager.active.UnregisterPDU(FAId_1);
            TRADrawManager.active.UnregisterClear(FAId_2);
            // Releases the slot; hasDrawBatch false makes the next callback register afresh.
            TRADrawManager.active.Unregister(drawBatch, drawBatchID);
            hasDrawBatch = false;
        }

        public void Init(UnitDrawPermissions permissions, int layer, Mesh mesh, Material mat, int subMeshID = 0, bool doMotionPass = false)
        {
            drawData = new DrawData(mesh, mat, layer, subMeshID, true, true, eCameraMarkers.Main);
            drawData.doMotionPass = doMotionPass;
            // Only stores data; draw registration waits for OnEnable and the first callback.
            this.permissions = permissions;
        }

        public void SetPermController(IDrawPermissionsController permController)
        {
            this.permController = permController;
            foundPermController = this.permController.IsNotNull();
        }

        protected virtual void PreDrawUpdateHandler()
        {
            // Hidden instances keep their slot and are only marked invisible.
            var hide = !isEnabled || forceHide || (foundPermController && !permController.IsAllowed(permissions));
            // Registers on first use, and again after a clear dropped the batch.
            if (!hasDrawBatch)
                RegisterDrawData();

            //we cache the mpiUpdater because we dont expect it to change like the mpiidx does.
            if (foundMPIUpdater)
                drawBatch.UpdateInstanceData(drawBatchID, !hide, mpiUpdater);
            else
                drawBatch.UpdateInstanceData(drawBatchID, !hide);
        }

        protected void RegisterDrawData()
        {
            // Registers this transform with the draw data and returns both the batch and the slot
            // id through out parameters.
            TRADrawManager.active.Register(drawData, transform, (() => new UnitMaterialPropertyItemArray(128)), out drawBatch, out drawBatchID);
            hasDrawBatch = true;
        }

        protected virtual void RecordsClearedHandler()
        {
            // Called when the manager clears its records; the next pre-draw callback re-registers.
            drawBatch = null;
            hasDrawBatch = false;
        }

        public void Recache(bool forceSearch = false)
        {
            //if force searching, we force search the mpiUpdater as well
            if (forceSearch)
                foundMPIUpdater = false;

            // Without forcing, only a missing controller is searched for in the parents.
            if (forceSearch || permController.IsNull())
            {
                permController = GetComponentInParent<IDrawPermissionsController>();
                foundPermController = this.permController.IsNotNull();
            }

            if (forceSearch || mpiUpdater.IsNull())
            {
                mpiUpdater = GetComponentInParent<IMPIUpdater>();
                // The found flag is only set here and cleared only by a forced search.
                if (mpiUpdater.isNotNull())
                    foundMPIUpdater = true;
            }
        }
    }
}
