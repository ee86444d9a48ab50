using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class InstancedDecalRenderer : SceneBehaviour
    {
        public DrawData drawData;

        [System.NonSerialized]
        public DrawBatch drawBatch;
        public List<Transform> transforms;

        [HideInInspector]
        public bool forceHide;
        protected int FAId_1;
        private bool isInit;

        [SerializeField]
        protected bool useUnitPermissions;

        [SerializeField]
        protected UnitDrawPermissions permissions;

        [System.NonSerialized]
        public IDrawPermissionsController permController;

        [System.NonSerialized]
        public bool foundPermController;

        [System.NonSerialized]
        public IMPIUpdater mpiUpdater;
        protected bool foundMPIUpdater;
        public override bool IS_UPDATE_RECEIVER
        {
            get { return false; }
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            if (!isInit)
            {
                Init();
            }
        }

        private void OnEnable()
        {
            if (isInit || !isSetUpDone)
            {
                return;
            }
            Init();
        }

        private void Init()
        {
            drawBatch = DeferredDecalDrawManager.active.Register(drawData);
            DeferredDecalDrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
            Recache(true);
            mpiUpdater = new DecalMPIUpdater();
            isInit = true;
        }

        private void OnDisable()
        {
            if (!isInit)
            {
                return;
            }
            DeferredDecalDrawManager.active.UnregisterPDU(FAId_1);
            isInit = false;
        }

        public void Recache(bool forceSearch = false)
        {
            if (forceSearch)
            {
                foundMPIUpdater = false;
            }
        }

        public void SetPermController(IDrawPermissionsController permController)
        {
            this.permController = permController;
            foundPermController = NullChecks.IsNotNull(this.permController);
        }

        protected void PreDrawUpdateHandler()
        {
            if (forceHide)
            {
                return;
            }
            if (useUnitPermissions && foundPermController && !permController.IsAllowed(permissions))
            {
                return;
            }
            for (int i = 0; i < transforms.Count; i++)
            {
                drawBatch.Add(transforms[i].localToWorldMatrix, mpiUpdater, foundMPIUpdater);
            }
        }

        private void OnDrawGizmosSelected()
        {
            Visualizer
                .primitives(eVisType.Gizmo)
                .Box(base.transform.position, base.transform.lossyScale, Color.white * 0.8f);
        }
    }
}
