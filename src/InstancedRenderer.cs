using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [ExecuteInEditMode]
    public class InstancedRenderer : RendererBase
    {
        [SerializeField]
        protected eUPRLODFlags lodMask;

        [System.NonSerialized]
        public IDrawPermissionsController permController;

        [System.NonSerialized]
        public bool foundPermController;

        [System.NonSerialized]
        public IMPIUpdater mpiUpdater;
        protected bool foundMPIUpdater;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Recache(true);
        }

        protected override void RegisterDrawData()
        {
            drawBatch = DrawManager.active.Register(drawData, null, 0);
            hasDrawBatch = true;
        }

        public void Recache(bool forceSearch = false)
        {
            if (forceSearch)
            {
                foundMPIUpdater = false;
            }
            if (forceSearch || NullChecks.IsNull(permController))
            {
                permController = GetComponentInParent<IDrawPermissionsController>();
                foundPermController = NullChecks.IsNotNull(permController);
            }
            if (forceSearch || NullChecks.IsNull(mpiUpdater))
            {
                mpiUpdater = GetComponentInParent<IMPIUpdater>();
                if (NullChecks.isNotNull(mpiUpdater))
                {
                    foundMPIUpdater = true;
                }
            }
        }

        protected override void PreDrawUpdateHandler()
        {
            if (!isEnabled || forceHide)
            {
                return;
            }
            if (foundPermController && !permController.IsAllowed(lodMask))
            {
                return;
            }
            base.PreDrawUpdateHandler();
            for (int i = 0; i < transforms.Count; i++)
            {
                drawBatch.Add(transforms[i].localToWorldMatrix, mpiUpdater, foundMPIUpdater);
            }
        }
    }
}
